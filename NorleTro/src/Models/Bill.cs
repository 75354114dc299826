using System.Collections.Generic;

namespace NorleTro.Models
{
    /// <summary>
    /// An uploaded bill in the member's list, with its review state and the points it earned.
    /// </summary>
    public class Bill
    {
        public int IDImagen { get; set; }
        public string FechaRegistro { get; set; }
        public string EstadoImagen { get; set; }
        public double PuntosFactura { get; set; }
        public string TipoPunto { get { return App.TipoPunto; } }
    }

    /// <summary>
    /// One bill in detail: its image, state and the reasons given for that state.
    /// </summary>
    public class BillDetail
    {
        public string URLImagen { get; set; }
        public string FechaRegistro { get; set; }
        public string DescripcionEstado { get; set; }
        public double PuntosFactura { get; set; }
        public List<string> CausalesEstado { get; set; } = new List<string>();
    }
}
