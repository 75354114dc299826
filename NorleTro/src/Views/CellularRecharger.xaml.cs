/*
 * Code-behind for a page that forwards each slider movement to a single shared view model
 * instance.
 */
using NorleTro.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    public partial class CellularRecharger : ContentPage
	{
		public CellularRecharger ()
		{
			InitializeComponent ();
        }

        private void Slider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // Only the new value is passed on; the old value in the event args is dropped.
            CellularRechargerViewModel.Instance.CambioValor(e.NewValue);
        }
    }
}
