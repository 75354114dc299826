/*
 * Result of a password update: a success flag, one Error and an error list.
 */
using System.Collections.Generic;

namespace NorleTro.Models.Rest
{
    public class UpdatePassword
    {
        public bool CambioExitoso { get; set; }
        public Error Error { get; set; }
        public List<LstErrore> lstErrores { get; set; }
    }
}
