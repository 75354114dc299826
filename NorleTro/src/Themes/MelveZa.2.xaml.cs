namespace NorleTro.Themes
{
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MelveZa: Xamarin.Forms.ResourceDictionary
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MelveZa"/> class.
        /// </summary>
        public MelveZa()
        {
            // Loads the XAML-defined resources into this dictionary; without it, merging pages get
            // an empty theme.
            this.InitializeComponent();
        }
    }
}
