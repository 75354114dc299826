/*
 * Code-behind for the wizard page; its constructor only loads the XAML-defined layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace NorleTro.Views
{
    public partial class StartWizard
    {

        public StartWizard()
        {
            InitializeComponent();
        }
    }
}
