/*
 * Defines a resource dictionary whose entries come from its XAML file, compiled at build time.
 */
namespace NorleTro.Themes {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [XamlFilePathAttribute("Themes\\Pelvatro.xaml")]
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class Pelvatro : ResourceDictionary {

        public Pelvatro() {
            // Loads the XAML-defined resources; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
