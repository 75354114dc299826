/*
 * Code-behind for a page that loads its compiled XAML, builds a data template yielding a centered
 * "loading" text cell, and creates a summary points view model each time the page appears.
 */
using Prism.Navigation;
using NorleTro.Models;
using NorleTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views\\SummaryPointsPage.xaml")]
    public partial class SummaryPointsPage : ContentPage
    {
        public SummaryPointsPage()
        {
            InitializeComponent();
            // The lambda runs on each instantiation of the template, so every cell gets its own
            // new label.
            DataTemplate loadingTemplate = new DataTemplate(() =>
               {
                   Label loadingLabel = new Label
                   {
                       Text = "Cargando...",
                       HorizontalTextAlignment = TextAlignment.Center,
                       VerticalTextAlignment = TextAlignment.Center,
                       TextColor = Color.Black
                   };

                   ViewCell viewCell = new ViewCell()
                   {
                       View = loadingLabel
                   };

                   return viewCell;
               }

            );
        }

        protected override void OnAppearing()
        {
            // A fresh view model is constructed on every appearance, not once per page.
            var viewModel = new SummaryPointsPageViewModel();
        }
    }
}
