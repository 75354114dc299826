/*
 * Frame popup with compiled XAML; its constructor only builds the layout declared in markup.
 */
using NorleTro.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views.PopUp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUp_Autocomplete : Frame
    {
        public PopUp_Autocomplete()
        {
            InitializeComponent();
        }
    }
}
