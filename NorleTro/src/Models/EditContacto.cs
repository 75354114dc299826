/*
 * Holds one contact entry (email, dialing prefix and mobile number) for an account and program,
 * with active, principal and last-update values.
 */
using System;

namespace NorleTro.Models
{
    public class EditContacto
    {
        /// <summary>
        /// The contact id is a string here, while the account and program ids are ints.
        /// </summary>
        public string IDContacto { get; set; }
        public int IDCuenta { get; set; }
        public int IdPrograma { get; set; }
        public string Correo { get; set; }
        public string Indicativo { get; set; }
        public string Celular { get; set; }
        public bool Activo { get; set; }
        public bool Principal { get; set; }
        /// <summary>
        /// When never assigned, this DateTime keeps its default value, DateTime.MinValue.
        /// </summary>
        public DateTime FechaActualizacion { get; set; }
    }
}
