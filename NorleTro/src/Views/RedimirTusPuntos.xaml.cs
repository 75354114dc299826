/*
 * Code-behind that recolours the app navigation bar when built and forwards each tap gesture's int
 * parameter to the bound view model's menu or product selection.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views {
    public partial class RedimirTusPuntos : ContentPage {
        /// <summary>
        /// The casts throw unless the app's MainPage is a NavigationPage, and the lookup throws if
        /// the PrimaryColor resource is missing.
        /// </summary>
        public RedimirTusPuntos() {
            InitializeComponent();
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["PrimaryColor"];
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;
        }

        private void TapGestureRecognizer_Menu(object sender, EventArgs e) {
            try {
                if (e != null) {
                    // Parameter must be a boxed int; any other value throws and is only logged.
                    int index = (int)((TappedEventArgs)e).Parameter;
                    ((ViewModels.RedimirTusPuntosViewModel)BindingContext).SelectedMenu(index);
                }
            } catch(Exception ex) {
                Console.WriteLine(ex);
            }           
        }

        private void TapGestureRecognizer_TappedImage(object sender, EventArgs e) {
            try {
                if (e != null) {
                    int index = (int)((TappedEventArgs)e).Parameter;
                    ((ViewModels.RedimirTusPuntosViewModel)BindingContext).SelectedProduct(index);
                }
            } catch(Exception ex) {
                Console.WriteLine(ex);
            }
        }
    }
}
