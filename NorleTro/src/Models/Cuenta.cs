using System;
using System.Collections.Generic;

namespace NorleTro.Models
{
    /// <summary>
    /// The member's loyalty account (App.CurrentAccount): ids, balance, point name, contact data
    /// and the points about to expire.
    /// </summary>
    public class Account
    {
        public int IDCuenta { get; set; }
        public int IDPersona { get; set; }
        public int IDPrograma { get; set; }
        public int IDPunto { get; set; }
        public int IDCluster { get; set; }
        public double SaldoPuntos { get; set; }
        public string TipoPunto { get; set; }
        /// <summary>
        /// Shown as the account's QR code; another member scans it to transfer points here.
        /// </summary>
        public string Uuid { get; set; }
        public string Email { get; set; }
        public string TelefonoCelular { get; set; }
        public string CodigoArea { get; set; }
        public string NombresPersonaCuenta { get; set; }
        public string Pais { get; set; }
        public string TituloReconocimiento { get; set; }
        public string Reconocimiento { get; set; }
        public string ImagenReconocimiento { get; set; }
        public AddressObj DireccionEstablecimiento { get; set; }
        public List<PuntosVencimiento> lstPuntosVencimiento { get; set; } = new List<PuntosVencimiento>();
    }

    /// <summary>
    /// Points that expire on a cut-off date.
    /// </summary>
    public class PuntosVencimiento
    {
        public double PuntosVencen { get; set; }
        public DateTime FechaCorte { get; set; }
    }
}
