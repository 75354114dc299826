/*
 * Product detail view built on an AbsoluteLayout that exposes its latest instance statically,
 * tracks the picker's selected characteristic and pushes a QR page. CargarRedencion builds one
 * labelled input row per redemption parameter into PRedencion and keeps the list.
 * GetdataParametros must run after it: it finds each row by its IDCodigo ClassId, validates the
 * value, and joins the results into one string or returns an error marker. Back taps are forwarded
 * to the PopUp_productDetailPageViewModel singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using NorleTro.Helpers;
using NorleTro.Models.Rest;
using NorleTro.Renderers;
using NorleTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views.PopUp
{
    public partial class PopUp_productDetailPage : AbsoluteLayout
    {
        /// <summary>
        /// Overwritten by every constructor call, so it points to the most recently created view.
        /// </summary>
        internal static PopUp_productDetailPage Instance { get; private set; }
        /// <summary>
        /// Holds null until the picker first reports a change or a caller assigns it.
        /// </summary>
        public LstCaracteristica CurrentSelected { get; set; }

        public PopUp_productDetailPage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            Instance = this;
            // Subscribing here keeps CurrentSelected in step with the picker for the life of the
            // view.
            PickerExtender.SelectedIndexChanged += PickerExtender_SelectedIndexChanged;
        }

        private void PickerExtender_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected item must be a LstCaracteristica or null; any other type throws
            // InvalidCastException.
            CurrentSelected = (LstCaracteristica) PickerExtender.SelectedItem;
        }

        private void OnClickBack(object sender, TappedEventArgs e)
        {
            PopUp_productDetailPageViewModel.Instance.ClickToBack();
        }

        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {

            // Focusing the picker opens its selection UI; on non-iOS platforms focus is released
            // straight after.
            PickerExtender.Focus();

            if (Device.RuntimePlatform != Device.iOS)
            {
                PickerExtender.Unfocus();
            }

        }

        public void BackPress()
        {
            Navigation.PopAsync();
        }

        public async void QrProduct(ContentView Qr, string stringQr) {
            // Pushes a QrProducto page tagged with InvokerQrCode.Prodcuto onto this view's
            // navigation stack.
            await Navigation.PushAsync(new QrProducto(Qr, stringQr, InvokerQrCode.Prodcuto));
        }

        /// <summary>
        /// Filled by CargarRedencion so GetdataParametros can look up the rows built from it; null
        /// until then.
        /// </summary>
        List<RedencionParametros> listaParametrosCurrent;
        /// <summary>
        /// A null list leaves the view unchanged. Rows are appended and never cleared here, so
        /// calling again adds more rows, and ClassId lookups return the first match.
        /// </summary>
        public void CargarRedencion(List<RedencionParametros> listaParametros) {
            if (listaParametros != null)
            {
                listaParametrosCurrent = listaParametros;
                foreach (var item in listaParametros)
                {
                    Label _labelparam = new Label
                    {
                        Margin= new Thickness(0,7,0,7),
                        Text = item.Descripcion,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };

                    // The Frame shares the stack's ClassId so GetdataParametros can find both.
                    // TipoDato "D" gets a DatePicker; any other value gets a BorderlessEntry
                    // capped at 30 characters.
                    Frame frame = new Frame()
                    {
                        ClassId = item.IDCodigo,
                        Style = (Style)Xamarin.Forms.Application.Current.Resources["BorderEntry"],
                        BorderColor = (Color)Xamarin.Forms.Application.Current.Resources["PrimaryColor"],
                        Margin = new Thickness(10, 0, 31, 0),
                        Padding = new Thickness(0),
                        Content = item.TipoDato == "D"
                            ? (View)new DatePicker { HorizontalOptions = LayoutOptions.FillAndExpand }
                            : new BorderlessEntry
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            MaxLength = 30,
                            Style = (Style)Application.Current.Resources["BorderlessEntry"]
                        }
                        
                    };

                    StackLayout stack = new StackLayout
                    {
                        ClassId = item.IDCodigo,
                        Orientation = StackOrientation.Horizontal,
                        Children = { _labelparam,frame},
                        Spacing = 0,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };


                    PRedencion.Children.Add(stack);

                }
         
            }
        }

        /// <summary>
        /// Success yields "ID_value" pairs joined by "$", e.g. rows A="12" and B="xy" give
        /// "A_12$B_xy$", trimmed to "A_12$B_xy". A failed text check returns that parameter's
        /// MensajeError plus "$@#". An empty string comes back when no list is loaded or any step
        /// throws.
        /// </summary>
        public string GetdataParametros() {
      
            try
            {
                string retorno = string.Empty;
                if (listaParametrosCurrent!=null)
                {
                    foreach (var item in listaParametrosCurrent)
                    {
                        // Finds the row stack, then the Frame inside it, by IDCodigo; a missing
                        // row gives null and the resulting exception ends in the catch.
                        Frame frame = (Frame)((StackLayout)PRedencion.Children.Where(a => a.ClassId == item.IDCodigo).FirstOrDefault()).Children.Where(a => a.ClassId == item.IDCodigo).FirstOrDefault();                      
                        if (item.TipoDato=="D")
                        {
                            DatePicker dp = (DatePicker)frame.Content;
                            if (string.IsNullOrEmpty(dp.ToString()))
                            {
                                retorno = item.MensajeError + "$@#";

                            }
                            else {
                                retorno += item.IDCodigo + "_" + dp.Date.ToString("yyyy-MM-dd") + "$";
                            }
                        }
                        else {
                            string texto = ((BorderlessEntry)frame.Content).Text;
                            // A null ExpresionRegular makes the Regex constructor throw, which the
                            // catch turns into an empty result.
                            Regex regex = new Regex(item.ExpresionRegular);
                            if (string.IsNullOrEmpty(texto))
                            {
                                // A null entry text is checked as an empty string, so a pattern
                                // that accepts "" lets a blank field through.
                                texto = string.Empty;
                            }
                            if (regex.Match(texto).Success)
                            {
                                retorno += item.IDCodigo + "_" + texto + "$";
                            }
                            else {
                                // The error replaces all pairs gathered so far, and the loop stops
                                // at the first parameter that fails.
                                retorno = item.MensajeError + "$@#";
                                break;
                            }
                        }
                        
                       
                    }
                    // The "$@#" marker separates an error from success; only a successful result
                    // has its trailing "$" removed.
                    if (!retorno.Contains("$@#"))
                    {
                        if (!string.IsNullOrEmpty(retorno))
                        {
                            retorno = retorno.Remove(retorno.Length - 1, 1);
                        }

                    }

                }
                return retorno;
            }
            catch (System.Exception)
            {
                // Any exception, such as a missing row or invalid pattern, gives "", the same
                // result as having no parameters.
                return "";
            }
        
        }
    }
}
