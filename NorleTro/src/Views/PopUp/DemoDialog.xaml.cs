/*
 * Frame-based dialog whose code-behind only loads its XAML layout.
 */
namespace NorleTro.Views.PopUp
{
    public partial class DemoDialog : Xamarin.Forms.Frame
    {
        public DemoDialog()
        {
            InitializeComponent();
        }
    }
}
