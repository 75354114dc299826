using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NorritorVuelta : ResourceDictionary
    {
        public NorritorVuelta()
        {
            InitializeComponent();
        }
    }
}
