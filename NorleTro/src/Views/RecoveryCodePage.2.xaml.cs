/*
 * Compiled XAML page code-behind whose only behaviour is loading its markup in the constructor.
 */
using NorleTro.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecoveryCodePage : ContentPage {
        public RecoveryCodePage() {
            InitializeComponent();
        }
    }
}
