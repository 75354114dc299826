/*
 * Carries one benefit row tied to a mission and an activity. MissionActivity filters a list of
 * these by IDActividad to pick the description and images it shows.
 */
using Xamarin.Forms;

namespace NorleTro.Models
{
    public class Beneficio
    {
        public int ID { get; set; }
        public int IDMision { get; set; }
        public int IDActividad { get; set; }
        public int IDClaseBeneficio { get; set; }
        public int IDTipoBeneficio { get; set; }
        public string NombreBeneficio { get; set; }
        public string DescripcionBeneficio { get; set; }
        public string ImagenBeneficio { get; set; }
        public string ImagenURL { get; set; }
        public int IDEstado { get; set; }
    }
}
