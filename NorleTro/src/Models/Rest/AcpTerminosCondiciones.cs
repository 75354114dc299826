/*
 * Request body for accepting the terms. It carries the acceptance flag, the user's credentials,
 * and program and person ids.
 */
namespace NorleTro.Models.Rest
{
    public class AcpTerminosCondiciones
    {
        /// <summary>
        /// This is a short here, while the other request models in this folder declare
        /// IDTipoEquipoOrigen as int.
        /// </summary>
        public short IDTipoEquipoOrigen { get; set; }
        public bool AceptaTerminos { get; set; }
        public string Usuario { get; set; }
        public string Password { get; set; }
        public int IDPrograma { get; set; }
        public int IDPersona { get; set; }
    }
}
