/*
 * Holds the data shapes for notification exchanges: an error code with its message, a response
 * that pairs a notification list with an error list, a request envelope with a code, a message and
 * an array of entities, a per-activity notification record, and the entity itself.
 * NotificationsEntity links to DataNotification for redirect data, which is declared alongside
 * Notification.
 */
using System;
using System.Collections.Generic;

namespace NorleTro.Models
{
   public class LstErrore
    {        
        public int IDCodigo { get; set; }        
        public string Mensaje { get; set; }
    }

    /// <summary>
    /// Neither list has an initializer, so both stay null until assigned.
    /// </summary>
    public class RespuestaNotificaciones
    {
       public List<Notification> lstNotificacionMobileAppEntity { get; set; }

       public List<LstErrore> lstErrores { get; set; }

    }

    public class NotificationsRequest
    {
        public string code { get; set; }
        public string Message { get; set; }
        public NotificationsEntity[] Data { get; set; }
    }

    public class NotificacionActivity
    {
        public int IdNotificacion { get; set; }
        public int IdActividad { get; set; }
        public int OrdenEjecucion { get; set; }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public string DescripcionParaUsuario { get; set; }
        public int IdTipoNotificacion { get; set; }
        public string FechaNotificacion { get; set; }
        public string Visto { get; set; }
    }

    public class NotificationsEntity
    {
        public long accountId { get; set; }

        public Guid notificationId { get; set; }

        public string title { get; set; }

        public string message { get; set; }


        public object accountsId {get; set;}

        
        public bool all { get; set; } = false;       
        
        
        public Uri urlImage { get; set; }

        
        public long programId { get; set; }

        
        public long personId { get; set; }
        public long stateId { get; set; }

        
        /// <summary>
        /// registerDate starts at DateTimeOffset.MinValue rather than a real time, so an unset date
        /// can be recognized by comparing against that value.
        /// </summary>
        public DateTimeOffset registerDate { get; set; } = DateTimeOffset.MinValue;

        
        public object page { get; set; } = null;

        
        public object content { get; set; } = null;
		
		public object urlRedirection {get; set;}
		
		public DataNotification data {get; set;}

    }
}
