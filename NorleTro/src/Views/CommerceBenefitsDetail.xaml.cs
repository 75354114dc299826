/*
 * Code-behind for a benefit detail page. The constructor builds the XAML view, blanks the
 * back-button title, exposes the page through the static Instance and, when Constants.IdProgram
 * equals 42, drops the first toolbar item. LoadText fills the labels from a BenefitsCommerce, and
 * QrProduct opens a QR page.
 */
using System;
using Prism.Commands;
using NorleTro.Controls;
using NorleTro.Helpers;
using NorleTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommerceBenefitsDetail 
    {
        /// <summary>
        /// Overwritten by every constructor call, so it points at the most recently created page.
        /// </summary>
        public static CommerceBenefitsDetail Instance;

        public CommerceBenefitsDetail()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            Instance = this;
            if (Constants.IdProgram == 42)
            {
                
                // Index 0 requires the XAML to declare at least one toolbar item, or this throws.
                ToolbarItems.Remove(ToolbarItems[0]);
            }
            
            
        }

        void OnClickBack(System.Object sender, Xamarin.Forms.TappedEventArgs e)
        {
            // Requires the view model's static Instance to be set before the tap.
            CommerceBenefitsDetailViewModel.Instance.ClickToBack();
        }
        
        public void LoadText(BenefitsCommerce benefitsCommerce)
        {
            if (!benefitsCommerce.FechaFinVigenciaVisible)
            {
                TxtFechaVigencia.IsVisible = false;
            }
            else
            {
                // FechaFinVigencia.Value throws when null, so the visible flag must only be true
                // when a date exists. The date text follows the current culture's short format.
                TxtFechaVigencia.Text = "Válido hasta: " + benefitsCommerce.FechaFinVigencia.Value.ToShortDateString();
            }
            
            TxtEstablecimiento.Text = benefitsCommerce.NombreComercio;
            TxtNombre.Text = benefitsCommerce.Nombre;
            TxtDescripcion.Text = benefitsCommerce.Descripcion;
        }

        public async void QrProduct(ContentView Qr, string stringQr)
        {
            // Because the method is async void, callers cannot await the push or catch its
            // exceptions.
            await Navigation.PushAsync(new QrProducto(Qr, stringQr, InvokerQrCode.Beneficio));
        }

        void OnClickBack()
        {
            
        }
    }
    
}
