/*
 * Benefit linked to a mission and an activity. It has class and type ids, a name, a description,
 * an image name and URL, and a state.
 */
namespace NorleTro.Models.Rest
{
    public class LstBeneficio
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
