/*
 * Xamarin.Forms content page whose layout comes from its paired XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationDetailPage : ContentPage
    {
        public NotificationDetailPage()
        {
            // Builds the XAML-declared controls; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
