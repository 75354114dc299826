/*
 * Builds a form at runtime from a list of field definitions, pairs each field with a label and a
 * framed input control picked by its TipoDato code, and later reads those controls back to
 * validate them and produce label, variable and value entries. CargarRedencion must run before
 * GetdataParametros: it stores the field list in listaParametrosCurrent and adds controls to
 * PRedencion tagged with ClassIds built from "MainStack " or "MainFrame " plus NombreCampo, which
 * GetdataParametros uses to find them again. Dates travel both ways as strings in the
 * "yyyyMMddTHH:mm:ssZ" pattern. The back button and leaving the screen are coordinated with the
 * bound EditUserDataViewModel.
 */
using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using NorleTro.Models;
using NorleTro.Renderers;
using NorleTro.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditUserData : ContentPage
    {
        /// <summary>
        /// Set in the constructor, so it refers to the most recently constructed page, not
        /// necessarily the one on screen.
        /// </summary>
        internal static EditUserData Instance { get; private set; }
        public EditUserData()
        {
      
            InitializeComponent();
            // The back button is hidden when the current program's IDActualizarDatos is true, the
            // same case in which OnBackButtonPressed blocks hardware back.
            VisualizarBotonAtras();
            Instance = this;
        }
        public void VisualizarBotonAtras()
        {
            // The ternary inverts the flag: true gives no back button, false shows it.
            NavigationPage.SetHasBackButton(this, App.CurrentProgram.IDActualizarDatos ? false : true);          
        }
        /// <summary>
        /// Field list kept from the last CargarRedencion call with a non-null list; while it is
        /// null, GetdataParametros returns a valid response with an empty entry list.
        /// </summary>
        List<Campos> listaParametrosCurrent;
        protected override void OnAppearing()
        {
            base.OnAppearing();
            System.Console.WriteLine("Hey, Im coming to your screen");
        }
        protected override void OnDisappearing()
        {
            // Leaving the page calls the view model's SalirPantalla; BindingContext must be an
            // EditUserDataViewModel or the cast throws.
            base.OnDisappearing();
            System.Console.WriteLine("Hey, Im going from your screen");
            ((EditUserDataViewModel)BindingContext).SalirPantalla();
        }
        /// <summary>
        /// Tapping the area focuses the picker; on every platform except iOS it is unfocused
        /// straight after.
        /// </summary>
        private void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            PickerExtender.Focus();
            if (Device.RuntimePlatform != "iOS")
                PickerExtender.Unfocus();
        }
        /// <summary>
        /// Same focus and unfocus handling as above, for the ID type picker.
        /// </summary>
        private void TapGestureRecognizerIdType(object sender, EventArgs e)
        {
            PickerExtenderId.Focus();
            if (Device.RuntimePlatform != "iOS")
                PickerExtenderId.Unfocus();
        }
        private void PickerExtenderId_Focused(object sender, FocusEventArgs e)
        {
        }
        private void PickerExtender_Focused(object sender, FocusEventArgs e)
        {
        }
        /// <summary>
        /// Appends one label plus one framed control per field to PRedencion, prefilled from
        /// dataAdicionalDinamica; existing children are not cleared, so a repeated call adds
        /// another set.
        /// </summary>
        public void CargarRedencion(List<Campos> listaParametros, List<DataAdicionalUpdateData> dataAdicionalDinamica)
        {
            // A null list leaves the earlier listaParametrosCurrent in place.
            if (listaParametros != null)
            {
                listaParametrosCurrent = listaParametros;
            }
            foreach (var campo in listaParametros)
            {
                DataAdicionalUpdateData datoAnterior = new DataAdicionalUpdateData();
                // The prior value is matched on VariableValefiel, and First takes the earliest of
                // any duplicates; with no match, an entry with an empty Valor is built so the
                // control starts empty.
                if (dataAdicionalDinamica.Any() && dataAdicionalDinamica.Where(x => x.VariableValefiel == campo.VariableValefiel).Any())
                    datoAnterior = dataAdicionalDinamica.First(x => x.VariableValefiel == campo.VariableValefiel);
                else
                {
                    datoAnterior.VariableValefiel = campo.VariableValefiel;
                    datoAnterior.Valor = "";
                    datoAnterior.Label = campo.Label;
                }

                var Contenido = new Label { Margin = new Thickness(0, 7, 0, 7), Text = campo.Label, HorizontalOptions = LayoutOptions.FillAndExpand };
                // The ClassId, e.g. "MainFrame Ciudad" for NombreCampo "Ciudad", is the key
                // GetdataParametros uses to find this frame inside its stack.
                var Campo = new Frame { ClassId = this.ClassId = "MainFrame " + campo.NombreCampo, BorderColor = (Color)Application.Current.Resources["PrimaryColor"], Style = (Style)Application.Current.Resources["BorderEntry"], IsVisible = campo.Visible };

                // "L" gives a list picker, "D" a date picker and "C" a text entry; any other code
                // leaves the frame without content, and GetdataParametros then records an empty
                // value for it.
                if (campo.TipoDato.Equals("L"))
                {

                    // The selected item is the ListaTabla entry whose Codigo equals the stored
                    // value; a blank value or an unknown code leaves nothing selected.
                    var picker = new BorderlessPicker { IsVisible = campo.Visible, IsEnabled = campo.Habilitado, Title = campo.Label, ClassId = campo.NombreCampo, ItemDisplayBinding = new Binding("Descripcion1"), Style = (Style)Application.Current.Resources["BorderlessEntry"], ItemsSource = campo.ListaTabla, SelectedItem = string.IsNullOrWhiteSpace(datoAnterior.Valor) ? null : campo.ListaTabla.FirstOrDefault(x => x.Codigo == datoAnterior.Valor) };
                    Campo.Content = picker;
                }
                else if (campo.TipoDato.Equals("D"))
                {
                    // A blank stored value gives new DateTime(), the first day of year 1; any
                    // other value must match the pattern exactly under the invariant culture, or
                    // ParseExact throws FormatException, which this method does not catch.
                    var datePicker = new DatePicker { HorizontalOptions = LayoutOptions.FillAndExpand, Style = (Style)Application.Current.Resources["BorderlessEntry"], Date = string.IsNullOrWhiteSpace(datoAnterior.Valor) ? new DateTime() : DateTime.ParseExact(datoAnterior.Valor, "yyyyMMddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture) };
                    Campo.Content = datePicker;
                }
                else if (campo.TipoDato.Equals("C"))
                {
                    // Input is capped at 30 characters; a blank stored value leaves the text null
                    // so the placeholder shows.
                    var text = new BorderlessEntry { ClassId = campo.NombreCampo, Placeholder = campo.Placeholder, HorizontalOptions = LayoutOptions.FillAndExpand, MaxLength = 30, Text = string.IsNullOrWhiteSpace(datoAnterior.Valor) ? null : datoAnterior.Valor, Style = (Style)Application.Current.Resources["BorderlessEntry"] };
                    Campo.Content = text;

                }

                // The "MainStack " ClassId lets GetdataParametros find this stack first, then the
                // frame inside it.
                var stackCampos = new StackLayout { ClassId = "MainStack " + campo.NombreCampo, Children = { Contenido, Campo }, Spacing = 0, Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };

                PRedencion.Children.Add(stackCampos);

            }
        }
        /// <summary>
        /// The view model gets false when the phone number length fits and true otherwise: program
        /// 40 accepts 8 or 10 characters, all other programs only 10; events with a null old or new
        /// text are ignored.
        /// </summary>
        private void EdTxtTel_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.NewTextValue != null && e.OldTextValue != null)
            {

                if (App.CurrentProgram.IdPrograma == 40)
                {
                    if (e.NewTextValue.Length == 8 || e.NewTextValue.Length == 10)
                        EditUserDataViewModel.Instance.TxtNumCellChanged(false);
                    else
                        EditUserDataViewModel.Instance.TxtNumCellChanged(true);
                }
                else
                {
                    if (e.NewTextValue.Length == 10)
                        EditUserDataViewModel.Instance.TxtNumCellChanged(false);
                    else
                        EditUserDataViewModel.Instance.TxtNumCellChanged(true);
                }
            }
        }
        /// <summary>
        /// Reads each control in listaParametrosCurrent order and returns IsValid, a message and
        /// one entry per field; any exception, such as a control that cannot be found, yields
        /// IsValid false, null DataAdicional and a message containing the exception text.
        /// </summary>
        public ResponseVal_Dinamic_Upt_User GetdataParametros()
        {
            try
            {
                List<DataAdicionalUpdateData> DataAdicional = new List<DataAdicionalUpdateData>();

                bool esValido = true;
                string mensaje = string.Empty;
                // Declared outside the loop, so a field whose type code matches none of the three
                // branches keeps the previous field's result.
                object result = null;
                if (listaParametrosCurrent != null)
                {
                    foreach (var campo in listaParametrosCurrent)
                    {
                        var valor = string.Empty;
                        // If CargarRedencion built no stack or frame for this NombreCampo,
                        // FirstOrDefault returns null and the following access throws into the
                        // catch.
                        var Campo = (Frame)((Layout<View>)((Layout<View>)PRedencion.Children.Where(a => a.ClassId == "MainStack " + campo.NombreCampo).FirstOrDefault() as StackLayout)).Children.Where(a => a.ClassId == "MainFrame " + campo.NombreCampo).FirstOrDefault() as Frame;

                        if (campo.TipoDato.Equals("L"))
                        {
                            result = ((BorderlessPicker)Campo.Content as BorderlessPicker).SelectedItem;
                        }
                        else if (campo.TipoDato.Equals("D"))
                        {
                            result = ((DatePicker)Campo.Content as DatePicker).Date;
                        }
                        else if (campo.TipoDato.Equals("C"))
                        {
                            result = ((BorderlessEntry)Campo.Content as BorderlessEntry).Text;
                        }

                        // Only fields that are enabled, visible and required are checked.
                        // Any other field is read without checks, so its entry is sent with
                        // whatever the control holds.
                        if ((campo.Habilitado && campo.Visible) && campo.Requerido)
                        {
                            // Every required check also needs esValido still true, so after the
                            // first failure the remaining required fields are skipped and recorded
                            // with an empty value.
                            if (campo.TipoDato.Equals("L") && esValido)
                            {
                                if (result == null)
                                {
                                    esValido = false;
                                    // Assigned, not appended, so the message names only one field,
                                    // e.g. " - " followed by its Mensaje and two line breaks.
                                    mensaje = " - " + campo.Mensaje + "\n\n";
                                }
                                else
                                    valor = ((ListaTabla)result).Codigo;
                            }
                            else if (campo.TipoDato.Equals("D") && esValido)
                            {
                                var fechaSeleccionada = (DateTime)result;

                                if (result == null)
                                {
                                    esValido = false;
                                    mensaje = " - " + campo.Mensaje + "\n\n";
                                }
                                else
                                    valor = fechaSeleccionada.ToString("yyyyMMddTHH:mm:ssZ");
                            }
                            // An empty string is not null, so it passes unless a regular
                            // expression rejects it; a rejected value is still stored in valor
                            // while esValido turns false.
                            if (campo.TipoDato.Equals("C") && esValido)
                            {
                                if (result != null)
                                {
                                    if (!string.IsNullOrEmpty(campo.ExpresionRegular))
                                    {
                                        Regex rgx = new Regex(campo.ExpresionRegular ?? "");
                                        // Match is unanchored: a pattern like "\d{3}" succeeds on
                                        // "ab123", so it must carry ^ and $ to check the whole
                                        // text.
                                        if (!rgx.Match(result.ToString()).Success)
                                        {
                                            esValido = false;
                                            mensaje = "-" + campo.Mensaje + "\n\n";
                                        }
                                    }
                                    valor = result.ToString();
                                }
                                else
                                {
                                    esValido = false;
                                    mensaje = "-" + campo.Mensaje + "\n\n";
                                }
                            }
                        }
                        else if (result != null)
                        {
                            // Fields that are optional, disabled or hidden are converted the same
                            // way without validation, dates through the same pattern.
                            if (campo.TipoDato.Equals("L"))
                                valor = ((ListaTabla)result).Codigo;
                            else if (campo.TipoDato.Equals("D"))
                                valor = ((DateTime)result).ToString("yyyyMMddTHH:mm:ssZ");
                            else if (campo.TipoDato.Equals("C"))
                                valor = result.ToString();
                        }
                        // An entry is added for every field, including one that failed validation.
                        DataAdicional.Add(new DataAdicionalUpdateData { Label = campo.Label, VariableValefiel = campo.VariableValefiel, Valor = valor.ToString() });

                    }
                }


                // Message stays empty when every checked field passed.
                return new ResponseVal_Dinamic_Upt_User { Message = mensaje, IsValid = esValido, DataAdicional = DataAdicional };
            }
            catch (Exception ex)
            {
                return new ResponseVal_Dinamic_Upt_User { Message = $"Error en Edición validación dinamica {ex}", IsValid = false, DataAdicional = null };
            }
        }

        /// <summary>
        /// With IDActualizarDatos set, the view model shows its message and returning true cancels
        /// the back navigation; otherwise false lets default back handling run.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnAppearing();
            if (App.CurrentProgram.IDActualizarDatos)
            {
                ((EditUserDataViewModel)BindingContext).MostratMensajeNoSalir();
                return true;
            }
            else
                return false;
        }
    }
}
