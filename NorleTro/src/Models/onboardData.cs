/*
 * Holds one onboarding slide: its order number, an image URL, a title and a subtitle.
 */
namespace NorleTro.Models
{
   public class onboardData
    {
        public int Orden { get; set; }
        public string ImagenUrl { get; set; }
        public string Titulo { get; set; }
        public string SubTitulo { get; set; }
    }
}
