/*
 * Code-behind for a benefits home page: a tap handler routes each menu item, identified by its
 * tapped command parameter, to a new root page or to a helper call, and a back button pops the
 * navigation stack.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage_HomeBeneficios : ContentPage
    {
        public MainPage_HomeBeneficios()
        {
            InitializeComponent();
        }

        void TapGestureRecognizer_Menu(System.Object sender, System.EventArgs e)
        {
            // The parameter is trimmed before matching, so surrounding whitespace in the markup
            // still selects a case; "inbox", "puntos" and unmatched values do nothing.
            switch (((Xamarin.Forms.TappedEventArgs)e).Parameter.ToString().Trim())
            {
                case "inbox":
                    break;
                case "puntos":
                    break;
                case "ofertasempleos":
                    // Assigning MainPage replaces the root page instead of pushing onto the stack.
                    Application.Current.MainPage = new MainPage_OfertasEmpleos();
                    break;
                case "cajapagos":
                    a_CajaPagos();
                    break;
                case "compras":
                    Application.Current.MainPage = new YourShoppingPage(pagFacturacion.Categorias, "Tus Compras", "black");
                    break;
                case "recargar":
                    Application.Current.MainPage = new MainPage_Home_Recargar();
                    break;
                case "efectividad":
                    Application.Current.MainPage = new MainPage_Home_Efectividad();
                    break;
            }
        }

        async void Button_Clicked_volver(System.Object sender, System.EventArgs e)
        {
            // Returns to the previous page in the navigation stack.
            await Navigation.PopAsync();
        }
    }
}
