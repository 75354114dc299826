/*
 * A content page whose only logic is loading its compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoInternetConnection : ContentPage
    {
        public NoInternetConnection()
        {
            InitializeComponent();
        }
    }
}
