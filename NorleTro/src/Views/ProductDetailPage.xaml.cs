/*
 * Code-behind for a product detail screen. It styles the navigation bar, publishes itself through
 * a static Instance and tracks the item picked in PickerExtender. CargarRedencion builds one
 * labeled input row per redemption parameter inside PRedencion. GetdataParametros later finds
 * those rows by matching ClassId to each parameter's IDCodigo, then validates the inputs and joins
 * their values into one string. UpdateBadge writes a count onto a toolbar item, and OnAppearing
 * asks the view model for a badge update each time the page shows.
 */
using LabelHtml.Forms.Plugin.Abstractions;
using Microsoft.AppCenter.Crashes;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTro.Controls;
using NorleTro.Helpers;
using NorleTro.Models.Rest;
using NorleTro.Renderers;
using NorleTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductDetailPage : ContentPage
    {
        /// <summary>
        /// Overwritten by every constructor call, so it points to the most recently created page.
        /// </summary>
        internal static ProductDetailPage Instance { get; private set; }
        /// <summary>
        /// Set only by CargarRedencion with a non-null list. Until then GetdataParametros skips its
        /// loop and returns an empty string.
        /// </summary>
        List<RedencionParametros> listaParametrosCurrent;
        public ProductDetailPage()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = (Color)Application.Current.Resources["PrimaryColor"];
            ((NavigationPage)Application.Current.MainPage).BarTextColor = Color.White;

            Instance = this;

            PickerExtender.SelectedIndexChanged += new EventHandler(PickerExtender_SelectedIndexChanged);

            // For program 42 the first toolbar item is removed. UpdateBadge skips that program, so
            // it never indexes the shorter toolbar list.
            if (Constants.IdProgram == 42)
            {
                this.ToolbarItems.Remove(this.ToolbarItems[0]);
            }
        }

        public LstCaracteristica CurrentSelected { get; set; }

        private void PickerExtender_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The cast allows null, so clearing the selection leaves CurrentSelected null.
            CurrentSelected = (LstCaracteristica)PickerExtender.SelectedItem;
        }

        private void OnClickBack(object sender, TappedEventArgs e)
        {
            ProductDetailPageViewModel.Instance.ClickToBack();
        }

        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            try
            {
                // Focus opens the picker. Any exception from focusing is swallowed, so a tap never
                // throws.
                PickerExtender.Focus();

                if (Device.RuntimePlatform != "iOS")
                {
                    PickerExtender.Unfocus();
                }
            }
            catch (Exception)
            { }
        }

        public void BackPress()
        {
            Navigation.PopAsync();
        }

        public async void QrProduct(ContentView Qr, string stringQr)
        {
            await Navigation.PushAsync(new QrProducto(Qr, stringQr, Helpers.InvokerQrCode.Prodcuto));
        }

        public void CargarRedencion(List<RedencionParametros> listaParametros)
        {
            if (listaParametros != null)
            {
                listaParametrosCurrent = listaParametros;

                foreach (var item in listaParametros)
                {
                    // The row and its Frame both carry IDCodigo as ClassId. GetdataParametros uses
                    // that id to find the row and then the frame inside it. With duplicate
                    // IDCodigo values, the first matching row is found for both.
                    Label label = new Label { Margin = new Thickness(0, 7, 0, 7), Text = item.Descripcion, HorizontalOptions = LayoutOptions.FillAndExpand };

                    Frame frame = new Frame { ClassId = item.IDCodigo, Style = (Style)Application.Current.Resources["BorderEntry"], BorderColor = (Color)Application.Current.Resources["PrimaryColor"], Margin = new Thickness(10, 0, 31, 0), Padding = new Thickness(8, 0, 0, 0) };

                    // The input type is chosen by TipoDato ("D" means DatePicker), as
                    // GetdataParametros casts it.
                    if (item.TipoDato == "D")
                        frame.Content = new DatePicker { HorizontalOptions = LayoutOptions.FillAndExpand, Style = (Style)Application.Current.Resources["BorderlessEntry"] };
                    else
                        frame.Content = new BorderlessEntry { HorizontalOptions = LayoutOptions.FillAndExpand, MaxLength = 30, Style = (Style)Application.Current.Resources["BorderlessEntry"] };

                    StackLayout horizontalStack = new StackLayout { ClassId = item.IDCodigo, Orientation = StackOrientation.Horizontal, Children = { label, frame }, Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand };

                    // Rows are appended, and earlier rows are not cleared. A second call therefore
                    // adds more rows, while listaParametrosCurrent is replaced by the new list.
                    PRedencion.Children.Add(horizontalStack);
                }
            }
        }

        /// <summary>
        /// On success it returns "ID_value" pairs joined by "$", with the last "$" trimmed; for
        /// example, parameters A and B with text "12" and "x" give "A_12$B_x". On a failed check it
        /// returns only an error message followed by "$@#". Any exception returns "".
        /// </summary>
        public string GetdataParametros()
        {
            try
            {
                string strData = string.Empty;
                if (listaParametrosCurrent != null)
                {
                    foreach (var item in listaParametrosCurrent)
                    {
                        var frame = PRedencion.Children.Where(a => a.ClassId == item.IDCodigo).FirstOrDefault() as StackLayout;

                        Frame currentEntry = (Frame)frame.Children.Where(a => a.ClassId == item.IDCodigo).FirstOrDefault();

                        // Dates are written as yyyy-MM-dd after the parameter id and an
                        // underscore.
                        if (item.TipoDato == "D")
                        {
                            var DateSelect = (DatePicker)currentEntry.Content;
                            if (string.IsNullOrEmpty(DateSelect.ToString()))
                                strData = item.MensajeError + "$@#";
                            else
                                strData += item.IDCodigo + "_" + DateSelect.Date.ToString("yyyy-MM-dd") + "$";
                        }
                        else
                        {
                            string txtCurrent = ((BorderlessEntry)currentEntry.Content).Text;
                            // The pattern comes from the parameter itself. Match succeeds if any
                            // part of the text matches, unless the pattern is anchored.
                            System.Text.RegularExpressions.Regex currentRegex = new System.Text.RegularExpressions.Regex(item.ExpresionRegular);

                            // A null Text becomes empty, so both the regex and the Equals check
                            // below get a real string.
                            if (string.IsNullOrEmpty(txtCurrent))
                                txtCurrent = string.Empty;

                            if (currentRegex.Match(txtCurrent).Success)
                                strData += item.IDCodigo + "_" + txtCurrent + "$";
                            else
                            {
                                // Empty input that fails the pattern gets a generic empty-field
                                // message instead of the parameter's own MensajeError. Either way
                                // strData is overwritten, earlier values are dropped and the loop
                                // stops at this first failure.
                                if (txtCurrent.Equals(string.Empty))
                                {
                                    strData = "El campo se encuentra vacío$@#";
                                    break;
                                }

                                strData = item.MensajeError + "$@#";
                                break;
                            }
                        }
                    }

                    // Only a success string loses its trailing "$". Error strings keep the "$@#"
                    // marker that identifies them.
                    if(!strData.Contains("$@#") && !string.IsNullOrEmpty(strData))
                        strData = strData.Remove(strData.Length - 1, 1);
                }
                return strData;
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Shows NewValue as badge text, or an empty badge when it is zero or negative. iOS uses
        /// ToolbarItems[0] and other platforms use ToolbarItems[1], with the two colors swapped
        /// between them. Errors are reported to App Center Crashes instead of thrown.
        /// </summary>
        public void UpdateBadge(int NewValue)
        {
            try
            {
                if (Constants.IdProgram != 42)
                {
                    if (this.ToolbarItems.Count > 0)
                    {
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            // The badge service is called on the main thread, because UpdateBadge
                            // may be called from elsewhere.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, this.ToolbarItems[0], NewValue > 0 ? $"{NewValue}" : "", (Color)Application.Current.Resources["NormalTextColor"], (Color)Application.Current.Resources["PrimaryColorBadge"]);
                            });
                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {

                                DependencyService.Get<IToolbarItemBadgeService>().SetBadge(this, this.ToolbarItems[1], NewValue > 0 ? $"{NewValue}" : "", (Color)Application.Current.Resources["PrimaryColorBadge"], (Color)Application.Current.Resources["NormalTextColor"]);
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Each appearance triggers the view model's static badge update, so the count
            // refreshes when the user returns to this page.
            ProductDetailPageViewModel.ActualizacionBadge();
        }
    }
}
