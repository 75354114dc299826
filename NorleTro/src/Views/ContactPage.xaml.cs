using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactPage : ContentPage
    {
        /// <summary>
        /// Contact-us page; ContactPageViewModel is wired by the ViewModelLocator in the XAML.
        /// </summary>
        public ContactPage()
        {
            InitializeComponent();
        }
    }
}
