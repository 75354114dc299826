/*
 * Defines a Xamarin.Forms resource dictionary whose entries come from its paired XAML, which is
 * loaded each time an instance is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FormulaGanadora : ResourceDictionary
    {
        public FormulaGanadora()
        {
            __InitComponentRuntime();
        }

        private void __InitComponentRuntime()
        {
            // Populates this dictionary from the XAML tied to this type.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::NorleTro.Themes.FormulaGanadora));
        }
    }
}
