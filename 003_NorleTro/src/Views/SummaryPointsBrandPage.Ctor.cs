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
            InitializeComponent();
        }

        private object LoadPointsMissionItem()
        {
            return new fv().LoadDataTemplate();
        }

        private object LoadBrandPointsItem()
        {
            return new BrandPointsItemTemplate { root = this }.LoadDataTemplate();
        }
    }
}
