/*
 * Holds the page name to track and user attributes (user, program, age range, gender, role,
 * stratum), all stored as strings.
 */
namespace NorleTro.Models
{
    public class GaInfo
    {
        public string PageNameToTrack { get; set; }
        public string Usuario { get; set; }
        public string IdPrograma { get; set; }
        public string RangoEdad { get; set; }
        public string Genero { get; set; }
        public string Rol { get; set; }
        public string Estrato { get; set; }
    }
}
