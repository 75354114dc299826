using Xamarin.Forms.Xaml;
namespace NorleTro.Themes {
    [XamlFilePath("Themes\\SobreRuedas.xaml")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SobreRuedas : global::Xamarin.Forms.ResourceDictionary {
    }
}
