/*
 * Holds point transactions for display and groups them under a parent for each transaction type.
 * FatherPointType keeps a type id, a total and a child PointType list, and maps the type id to an
 * embedded SVG icon. PointType formats its own amount with the app's point name.
 */
using Prism;
using Prism.Ioc;
using System.Collections.Generic;
using NorleTro.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorleTro.Models
{
    public class PointType
    {
        public int num { get; set; }
        public int IDTipoTransaccion { get; set; }
        public float Puntos { get; set; }
        public string FechaRegistroShort { get; set; }
		public string TipoTransaccion { get; set; }
		public string Estado { get; set; }
        public string CausalTransaccion { get; set; }
        public MarcaEmisionClass MarcaEmision { get; set; }
        public float SaldoPuntos { get; set; }
        
        /// <summary>
        /// Format N0 rounds to a whole number and uses the current culture's group separator. Under
        /// an English culture, Puntos 1234.6 becomes 1,235 followed by App.TipoPunto, which is read
        /// on each get.
        /// </summary>
        public string PuntosDescripcion => $"{Puntos:N0} {App.TipoPunto}";
        public string PuntosDesc { get; set; }
        public string Icono { get; set; }
        public Color PuntosColor { get; set; }

    }

    public class FatherPointType
    {
        public int IDTipoTransaccion { get; set; }
        public float Puntos { get; set; }
		public string TipoTransaccion { get; set; }

        public List<PointType> Transacciones { get; set; }

        /// <summary>
        /// Maps three TipoPuntos values to SVG resource paths; any other id gives an empty string.
        /// </summary>
        public string Iconos
        {
            get
            {
                switch (IDTipoTransaccion)
                {
                    case (int)TipoPuntos.Transac_Puntos://1
                        return "resource://NorleTro.Images.Transaccion2.svg";

                    case (int)TipoPuntos.Facturas:
                        return "resource://NorleTro.Images.Facturas.svg";

                    case (int)TipoPuntos.Misiones:
                        return "resource://NorleTro.Images.Misiones.svg";
                    default:
                        return "";
                }
            }
        }
    }
    public class MarcaEmisionClass
    {
        public string Nombre { get; set; }
        public bool Propia { get; set; }
    }

}
