/*
 * Code-behind for a XAML page: picking an entry in the audio list passes it to the page's view
 * model as an ActivityResource, then clears the list's selection.
 */
using System;
using Plugin.AudioRecorder;
using Rg.Plugins.Popup.Extensions;
using NorleTro.Models;
using NorleTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MissionActivityPage : ContentPage
    {

        public MissionActivityPage()
        {
            InitializeComponent();
        }

        void TapGestureRecognizer_DeleteAudio(object sender, EventArgs e)
        {
        }


        void TapGestureRecognizer_DetailsAudio(object sender, EventArgs e)
        {
        }

        void LstAudios_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // A BindingContext or item of another type makes the casts throw; the exception is
            // only written to the console.
            try
            {
                // Resetting SelectedItem to null raises this event again with a null item, which
                // this check ignores; the reset also lets the same entry be picked again.
                if (e.SelectedItem != null)
                {
                    ((MissionActivityPageViewModel)BindingContext).OnItemTappedAudioList((ActivityResource)e.SelectedItem);
                    ((ListView)sender).SelectedItem = null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

    }
}
