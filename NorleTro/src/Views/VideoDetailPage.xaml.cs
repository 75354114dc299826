/*
 * A Xamarin.Forms page whose constructor only builds its layout from XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace NorleTro.Views
{
    public partial class VideoDetailPage : ContentPage
    {
        public VideoDetailPage()
        {
            // This must run first, because named XAML controls stay null until it does.
            InitializeComponent();

            
        }
    }
}
