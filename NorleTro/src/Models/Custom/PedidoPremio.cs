/*
 * Row model for an award order line in a list. It holds the order fields and adds read-only
 * properties that decide which labels are visible and format dates. IsHeader and IsFirst let a
 * flat list mark group headers, and TitleHeader takes the header text from Fecha.
 */
using System;

namespace NorleTro.Models.Custom
{
    public class PedidoPremio
    {
        public int IDPremio { get; set; }
        public string Nombre { get; set; }
        public int Item { get; set; }
        public int Cantidad { get; set; }
        public int IDCaracteristica { get; set; }
        public string Caracteristica { get; set; }
        public double PuntosXUnidad { get; set; }
        public int CantidadEntregada { get; set; }
        public int CantidadDevuelta { get; set; }
        public int IDEstado { get; set; }
        public string Estado { get; set; }
        public int IDCausalEstado { get; set; }
        public string CausalEstado { get; set; }

        public DateTime? FechaDespacho { get; set; }
        public DateTime? FechaEntrega { get; set; }
        public string NroGuia { get; set; }
        public string IdentifPersonaRecibe { get; set; }
        public string NombrePersonaRecibe { get; set; }
        public int num { get; set; }
        public int IDPedido { get; set; }
        public double PuntosRedimidos { get; set; }
        public DateTime? Fecha { get; set; }
        public string PersonaReclama { get; set; }
        public DateTime FechaEstado { get; set; }
        public string OperadorEnvio { get; set; }

        /// <summary>
        /// Wraps the non-nullable FechaEstado, so this value is never null and only the
        /// DateTime.MinValue test affects its visibility.
        /// </summary>
        public DateTime? DateFechaEstado
        {
            get
            {
                return new DateTime?(FechaEstado);
            }
        }
        public double ValorEnDinero { get; set; }
        public string ImagenPremio { get; set; }
        public string CodigoQR { get; set; }
        public string Direccion { get; set; }
        public string IDTransaccion { get; set; }
        public string Observaciones { get; set; }

        /// <summary>
        /// A ValorEnDinero of -1 hides the money value; any other number, zero included, shows it.
        /// </summary>
        public bool IsVisibleValorDinero
        {
            get
            {
                if (ValorEnDinero == -1)
                    return false;

                return true;
            }
        }


        /// <summary>
        /// A null FechaEntrega compares unequal to MinValue, so it still counts as visible; only an
        /// explicit MinValue hides it.
        /// </summary>
        public bool IsVisibleFechaEntrega
        {
            get
            {


                if (this.FechaEntrega == DateTime.MinValue)
                    return false;

                return true;


            }
        }

        public bool IsVisibleFechaEstado
        {
            get
            {


                if (DateFechaEstado != null && DateFechaEstado != DateTime.MinValue)
                {
                    return true;
                }


                return false;


            }
        }

        /// <summary>
        /// Same rule as IsVisibleFechaEntrega: a null date shows and MinValue hides.
        /// </summary>
        public bool IsVisibleFechaDespacho
        {
            get
            {
                if (this.FechaDespacho == DateTime.MinValue)
                    return false;

                return true;

            }
        }


        public bool IsFirst { get; set; }
        public bool IsHeader { get; set; }
        public string TitleHeader
        {
            get
            {
                // Fecha.Value throws when Fecha is null, so header rows need a date. The result is
                // the day, abbreviated month and year in the current culture, with a trailing
                // space.
                if (IsHeader)
                    return Fecha.Value.ToString("dd MMM yyyy ");

                return "";

            }
        }

        public string TxtFecha
        { get
            {
                // Needs a non-null Fecha. It builds "Fecha: " plus the two-digit day, " de " and
                // the full month name in the current culture.
                return "Fecha: " + Fecha.Value.ToString("dd") + " de " + Fecha.Value.ToString("MMMM");
            }
        
        }
    }
}
