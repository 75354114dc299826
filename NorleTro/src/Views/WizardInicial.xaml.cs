/*
 * Code-behind for a Xamarin.Forms page with compiled XAML; it adds nothing beyond loading its
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WizardInicial : ContentPage
    {
        public WizardInicial()
        {
            // Builds the controls from XAML, and named elements stay null until this runs.
            InitializeComponent();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
