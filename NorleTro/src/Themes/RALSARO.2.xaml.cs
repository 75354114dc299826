using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes {
    [global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class RALSARO : global::Xamarin.Forms.ResourceDictionary {
    }
}
