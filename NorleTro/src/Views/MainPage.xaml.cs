/*
 * Code-behind for the home page: tap handlers read the tapped item or index from the gesture or
 * button parameter and hand it to the bound MainPageViewModel, which does the selection and
 * navigation work. The constructor publishes the page through the static Instance, so code without
 * a page reference can call the public scroll, badge and hide methods. The NextBanner methods
 * share the indice2 field, which records the last carousel index requested. The two widget-button
 * handlers build a query URL from the current account, program and session and open it in the
 * browser.
 */
using Prism.Events;
using System;
using System.Threading.Tasks;
using NorleTro.Controls;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Models.Rest;
using NorleTro.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Set in the constructor, so it points to the most recently created MainPage; it stays
        /// null until one is built.
        /// </summary>
        internal static MainPage Instance { get; private set; }
        public Widget WidgetSeleccionado { get; private set; }
        /// <summary>
        /// Written and logged by each NextBanner method, so it holds the index from whichever
        /// carousel was scrolled last.
        /// </summary>
        private int indice2 = 1;
        private DateTime _fechaInicial;
        private DateTime _fechaModificada;
        public MainPage()
        {
            Instance = this;
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
        }
        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            MyScrollView.ScrollToAsync(0, 0, true);
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (e != null)
                {
                    // The index comes from the Button's CommandParameter rather than the gesture
                    // arguments, so the cast fails unless the sender is a Button with an int
                    // parameter; the catch below logs that failure.
                    var p = (int)((Button)sender).CommandParameter;
                    (BindingContext as MainPageViewModel)?.SelectedProduct(p);
                }
            }
            catch (Exception ex)
            {


                Console.WriteLine(ex);
            }


        }
        private void TapGestureRecognizer_TappedImage(object sender, EventArgs e)
        {
            try
            {
                if (e != null)
                {
                    // Any exception, including a failed cast when the parameter is not a boxed
                    // int, is written to the console instead of escaping the gesture handler.
                    var p = (int)((TappedEventArgs)e).Parameter;
                    (BindingContext as MainPageViewModel)?.SelectedProduct(p);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Posts the notification-count refresh to the main thread each time the page appears,
            // so the count is re-read after returning from another page.
            Device.BeginInvokeOnMainThread(() =>
            {
                (BindingContext as MainPageViewModel)?.GetTotalNotifications();
            });
        }

        public void NextBanner(int indice)
        {
            // The -1 group index targets an ungrouped list, and MakeVisible scrolls only as far as
            // needed to show item indice, with animation.
            cvNoticias.ScrollTo(indice, -1, ScrollToPosition.MakeVisible, true);
            indice2 = indice;
            Console.WriteLine(indice2);
        }
        public void NextBannerWidgets(int indice)
        {
            cvWidget.ScrollTo(indice, -1, ScrollToPosition.MakeVisible, true);
            indice2 = indice;
            Console.WriteLine(indice2);
        }
        public void NextBannerWidget1(int indice)
        {
            cvWidget1.ScrollTo(indice, -1, ScrollToPosition.MakeVisible, true);
            indice2 = indice;
            Console.WriteLine(indice2);
        }
        public void NextBannerWidget2(int indice)
        {
            cvWidget2.ScrollTo(indice, -1, ScrollToPosition.MakeVisible, true);
            indice2 = indice;
            Console.WriteLine(indice2);
        }

        /// <summary>
        /// A positive NewValue becomes its text, such as 3 giving "3"; zero or a negative value
        /// passes an empty string, which clears the badge.
        /// </summary>
        public void UpdateBadge(int NewValue)
        {
            try
            {
                // The badge is skipped when the program id equals 42 or when the page has no
                // toolbar items.
                if (Constants.IdProgram != 42 && ToolbarItems.Count > 0)
                {
                    // iOS puts the badge on the first toolbar item and other platforms on the
                    // second.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[0], NewValue > 0 ? $"{NewValue}" : "", Color.Red, Color.White);
                    }
                    else
                    {
                        DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, ToolbarItems[1], NewValue > 0 ? $"{NewValue}" : "", Color.Red, Color.White);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the badge service or from the toolbar indexing are sent to App
                // Center Crashes rather than thrown to the caller.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
            }
        }

        private void TapGestureRecognizer_Menu(object sender, EventArgs e)
        {
            try
            {
                if (e != null)
                {
                    var p = (int)((TappedEventArgs)e).Parameter;
                    (BindingContext as MainPageViewModel)?.SelectedMenu(p);
                }
            }
            catch (Exception ex)
            {


                Console.WriteLine(ex);
            }
        }
        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            // Without a try block, a parameter that is not a Noticia throws out of this handler.
            var newss = (Noticia)((TappedEventArgs)e).Parameter;
            (BindingContext as MainPageViewModel)?.SelectedNews(newss);
        }

        private void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            var newss = (Widget)((TappedEventArgs)e).Parameter;
            (BindingContext as MainPageViewModel)?.SelectedNewsWidget(newss);
        }

        private void TapGestureRecognizer_Tapped_3(object sender, EventArgs e)
        {
            TappedEventArgs tappedEventArgs = e as TappedEventArgs;
            // The index is the carousel position held by the view model, or 0 when there is no
            // view model; for example, position 2 selects Widget1[2].
            int itemIndexselected = (BindingContext as MainPageViewModel)?.CarouselPositionWidgets1 ?? 0;
            // A negative position leaves WidgetSeleccionado unchanged, so the widget chosen on an
            // earlier tap is passed to SelectedNewsWidget.
            if (itemIndexselected >= 0)
            {
                Models.Widget itemseleted = (Models.Widget)tappedEventArgs.Parameter;
                var itemselected = (BindingContext as MainPageViewModel)?.Widget1;
                WidgetSeleccionado = itemselected[itemIndexselected];
            }

            (BindingContext as MainPageViewModel)?.SelectedNewsWidget(WidgetSeleccionado);
        }

        private void TapGestureRecognizer_Tapped_4(object sender, EventArgs e)
        {
            TappedEventArgs tappedEventArgs = e as TappedEventArgs;
            // Same as the Widget1 handler, but it reads the second carousel's position and list.
            int itemIndexselected = (BindingContext as MainPageViewModel)?.CarouselPositionWidgets2 ?? 0;
            if (itemIndexselected >= 0)
            {
                Models.Widget itemseleted = (Models.Widget)tappedEventArgs.Parameter;
                var itemselected = (BindingContext as MainPageViewModel)?.Widget2;
                WidgetSeleccionado = itemselected[itemIndexselected];
            }

            (BindingContext as MainPageViewModel)?.SelectedNewsWidget(WidgetSeleccionado);
        }

        public void OcultarWidget2()
        {
            BtnWidget2.IsVisible = false;
            cvWidget2.IsVisible = false;
        }
        public void OcultarWidget1()
        {
            BtnWidget1.IsVisible = false;
            cvWidget1.IsVisible = false;
        }
        public void OcultarBtnVermas()
        {
            btnVermas2.IsVisible = false;
        }
        public void OcultarWidget()
        {
            BtnWidget.IsVisible = false;
            cvWidget.IsVisible = false;
        }
        /// <summary>
        /// Unlike OcultarWidget1, this keeps the widget button visible and hides only the carousel,
        /// disabling the arrow button.
        /// </summary>
        public void OcultarSliderWidget1()
        {
            BtnWidget1.IsVisible = true;
            cvWidget1.IsVisible = false;
            BtnWidget1Flecha.IsEnabled = false;

        }

        public void OcultarSliderWidget2()
        {
            BtnWidget2.IsVisible = true;
            cvWidget2.IsVisible = false;
            BtnWidget2Flecha.IsEnabled = false;
        }
        private async void TapGestureRecognizer_Tapped_Widget1(object sender, EventArgs e)
        {
            // Always takes the first widget in the list, whatever the carousel's current position.
            var item = ((MainPageViewModel)this.BindingContext).Widget1[0];


            // Latitud and Longitud interpolate the literal 0, so both are always sent as 0; if
            // item is null the URL begins directly with "?".
            string URL1 = $"{item?.URL}?IDCuenta={App.CurrentAccount.IDCuenta}&IDPersona={App.CurrentAccount.IDPersona}&IDPrograma={App.CurrentProgram.IdPrograma}&"
                                                + $"id_despliegue=home_principal&Latitud={0}&Longitud={0}&idSession={Settings.SessionId}";

            ((MainPageViewModel)this.BindingContext).TagWidgets(item);

            // The returned task is not awaited, so the log lines below run before the browser has
            // finished opening.
            OpenBrowserAsync(URL1);
            Console.WriteLine("Se activo la seccion de ubicacion para el navegador al darle Widget1");
            Console.WriteLine("Aqui");
        }
        private async Task OpenBrowserAsync(string itemseletedURL)
        {
            // SystemPreferred lets the platform choose its preferred browser presentation for the
            // URL.
            await Browser.OpenAsync(itemseletedURL, BrowserLaunchMode.SystemPreferred);

        }

        private void TapGestureRecognizer_Tapped_Widget2(object sender, EventArgs e)
        {
            // Here TagWidgets is called before the URL is built, whereas the Widget1 handler
            // builds the URL first; both tag the item before opening the browser.
            var item = ((MainPageViewModel)this.BindingContext).Widget2[0];
            ((MainPageViewModel)this.BindingContext).TagWidgets(item);


            string URL1 = $"{item?.URL}?IDCuenta={App.CurrentAccount.IDCuenta}&IDPersona={App.CurrentAccount.IDPersona}&IDPrograma={App.CurrentProgram.IdPrograma}&"
                                                + $"id_despliegue=home_principal&Latitud={0}&Longitud={0}&idSession={Settings.SessionId}";
            OpenBrowserAsync(URL1);

            Console.WriteLine("Se activo la seccion de ubicacion para el navegador al darle Widget2");
        }
    }
}
