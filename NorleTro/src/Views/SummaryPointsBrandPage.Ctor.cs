using Xamarin.Forms;

namespace NorleTro.Views
{
    /// <summary>
    /// What the code-built page lacks: its constructor, and the two row loaders its lists name,
    /// given by the row templates of the .2 (fv) and .3 (BrandPointsItemTemplate) parts.
    /// </summary>
    public partial class SummaryPointsBrandPage : ContentPage
    {
        public SummaryPointsBrandPage()
        {
            // The mission row's points font (fv looks in the page's resources before the application's,
            // where CalibriCursiva is a Label style).
            Resources.Add("CalibriCursiva", "sans-serif");
            InitializeComponent();
        }

        private object LoadPointsMissionItem()
        {
            return new fv { parentValues = new object[] { this } }.LoadDataTemplate();
        }

        private object LoadBrandPointsItem()
        {
            return new BrandPointsItemTemplate { root = this }.LoadDataTemplate();
        }
    }
}
