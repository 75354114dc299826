using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Temtemplate : global::Xamarin.Forms.ResourceDictionary
    {
    }
}
