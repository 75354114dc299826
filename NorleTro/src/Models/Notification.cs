/*
 * Holds a notification message with its display state, plus DataNotification, which carries a
 * redirect target and a first value. Read status appears both as FechaVisto and as the two flags
 * EsVisto and EsNoVisto. These are plain settable values, kept alongside the colors shown for each
 * state.
 */
using System;
using Xamarin.Forms;

namespace NorleTro.Models
{
    public class Notification
    {
        public int IdMensaje { get; set; }
        public string Titulo { get; set; }
        public string MensajeCorto { get; set; }
        public string MensajeLargo { get; set; }
        public string CustomData { get; set; }
        public int IdPrograma { get; set; }
        public int IdPersona { get; set; }
        public int IdCuenta { get; set; }
        public Guid IdNotificacion { get; set; }
        public DateTime FechaInicioVigencia { get; set; }
        public DateTime? FechaVisto { get; set; }
        public bool EsNoVisto { get; set; }
        public bool EsVisto { get; set; }
        public Color ColorEstadoVisto { get; set; }
        public Color ColorEstadoTitulo { get; set; }
        public bool TieneRedireccion { get; set; }
        public string ImagenNotificacion { get; set; }
        public string UrlRedireccion { get; set; }
        public DataNotification data { get; set; }
    }

    public class DataNotification
    {
        public string Redirection { get; set; }
        public string FirstValue { get; set; }
    }
}
