/*
 * Frame-based popup whose code-behind only loads its XAML layout.
 */
namespace NorleTro.Views.PopUp
{
    public partial class PopUp_AgricultoresSearch : Xamarin.Forms.Frame
    {
        public PopUp_AgricultoresSearch()
        {
            InitializeComponent();
        }
    }
}
