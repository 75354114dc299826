/*
 * Analytics content categories, as an enum nested in an otherwise empty partial class.
 */
namespace NorleTro.Models.Enums
{
    public partial class enumsAnalytics
    {
        public enumsAnalytics()
        {

        }

        public enum ContentType
        {
            Mi_Cuenta, Catalogo,Mas,Noticias,Widgets,Opciones
        }
    }

}
