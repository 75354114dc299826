/*
 * Content page loaded from compiled XAML that records its latest instance statically and sets its
 * navigation back-button title when built.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpensesDetailPage : ContentPage
    {
        /// <summary>
        /// Overwritten by each new page, so it holds only the most recently constructed one.
        /// </summary>
        public static ExpensesDetailPage Instance;

        public ExpensesDetailPage()
        {
            Instance = this;

            InitializeComponent();

            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
        }
    }
}
