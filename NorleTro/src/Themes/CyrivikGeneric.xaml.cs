/*
 * Declares a theme resource dictionary whose constructor writes a line to the console.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace NorleTro.Themes {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CyrivikGeneric : ResourceDictionary {
        public CyrivikGeneric() {
            Console.WriteLine("InitiComponent");
        }
    }
}
