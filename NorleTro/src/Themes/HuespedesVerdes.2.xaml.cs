using Xamarin.Forms.Xaml;

namespace NorleTro.Themes {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HuespedesVerdes : Xamarin.Forms.ResourceDictionary {
    }
}
