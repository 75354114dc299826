namespace NorleTro.Themes
{
    /// <summary>
    /// XAML compiled ahead of time, so markup errors fail the build, not runtime.
    /// </summary>
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class Ramo : Xamarin.Forms.ResourceDictionary
    {
    }
}
