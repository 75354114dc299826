/*
 * Code-behind for a XAML resource dictionary that is compiled at build time and filled with its
 * resources when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Transformations;
using NorleTro;
using Xamarin.Forms.PancakeView;
using FFImageLoading.Svg.Forms;
using DLToolkit.Forms.Controls;
using CarouselView.FormsPlugin.Abstractions;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MelveZa : ResourceDictionary
    {
        public MelveZa()
        {
            // Adds the resources declared in the paired XAML to this dictionary; without this call
            // it stays empty.
            InitializeComponent();
        }
    }
}
