/*
 * Holds a country dialing prefix with country id, name and abbreviation, and builds a display name
 * from the abbreviation and the prefix.
 */
namespace NorleTro.Models
{
    public class IndicativeType : Prism.Mvvm.BindableBase
    {
        public int IdPais { get; set; }
        public string Indicativo { get; set; }
        public string Pais { get; set; }
        public string Abreviado { get; set; }
        public string NombreMostrar
        {
            // Joins the abbreviation and prefix with a space, for example "CO" and "+57" give "CO
            // +57". Abreviado and Indicativo are auto-properties, so changing them raises no
            // change notification.
            get { return Abreviado + " " + Indicativo; }
            set {
                // Prism's SetProperty assigns _nombreMostrar and raises PropertyChanged only when
                // the value differs.
                SetProperty(ref _nombreMostrar, value, nameof(NombreMostrar));
            }
        }

        string _nombreMostrar;
    }
}
