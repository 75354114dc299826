using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    /// <summary>
    /// Records and plays back a voice note; the state of its buttons comes from SaveAudioViewModel.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SaveAudio : ContentPage
    {
        public SaveAudio()
        {
            InitializeComponent();
        }
    }
}
