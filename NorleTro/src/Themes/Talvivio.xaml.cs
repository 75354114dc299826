/*
 * A resource dictionary whose entries are declared in its XAML markup, compiled ahead of time and
 * loaded when an instance is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using Xamarin.Essentials;
using FFImageLoading.Svg.Forms;
using Plugin.Media.Abstractions;
using Plugin.Media;
using FFImageLoading.Transformations;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using NorleTro.Models;
using Microsoft.AppCenter.Crashes;

namespace NorleTro.Themes
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class Talvivio : ResourceDictionary {
        public Talvivio () {
            // Loads the XAML-declared resources into this dictionary; without this call the
            // instance would stay empty.
            InitializeComponent ();
        }
    }
}
