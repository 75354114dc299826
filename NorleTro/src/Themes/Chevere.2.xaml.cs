namespace NorleTro.Themes {
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Chevere : global::Xamarin.Forms.ResourceDictionary {
    }
}
