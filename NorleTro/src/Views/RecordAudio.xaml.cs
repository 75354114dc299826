/*
 * Code-behind for a page whose constructor only loads its XAML markup and sets no back-button
 * title.
 */
using Acr.UserDialogs;
using Microsoft.AppCenter.Crashes;
using Plugin.AudioRecorder;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    public partial class RecordAudio : ContentPage
    {
		public RecordAudio()
		{
			InitializeComponent();
		}
    }
}
