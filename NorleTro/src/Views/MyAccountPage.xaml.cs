/*
 * Sets up the account tab page with an empty back-button title and, when the current program's
 * IDActualizarDatos flag is set, opens it on a later tab.
 */
using NorleTro.Models.Custom;
using NorleTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyAccountPage : TabbedPage
    {
        
        public MyAccountPage()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");
            if (App.CurrentProgram.IDActualizarDatos)
            {
                // Two MoveNext calls leave the enumerator on the second child tab.
                var page = this.Children.GetEnumerator();
                page.MoveNext();
                page.MoveNext();
                CurrentPage = page.Current;
            }
        }
    }
}
