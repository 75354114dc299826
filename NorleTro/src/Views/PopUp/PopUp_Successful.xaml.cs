/*
 * A popup page whose tap handler calls GoBack on one of two view-model singletons, chosen by the
 * integer given to the constructor, and then closes the popup.
 */
using FFImageLoading.Svg.Forms;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Essentials;
using NorleTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUp_Successful : PopupPage
    {
        int Invoke;
        public PopUp_Successful(int invoke)
        {
            Invoke = invoke;
            InitializeComponent();
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Only 1 selects the audio view model; any other value, including 0, selects the photo
            // view model.
            if(Invoke == 1)
            {
                RecordAudioViewModel.Instance.GoBack();
            }
            else
            {
                TakePhotoPageViewModel.Instance.GoBack();
            }
            // The popup is closed after GoBack has been called.
            await Navigation.PopPopupAsync();
        }
    }
}
