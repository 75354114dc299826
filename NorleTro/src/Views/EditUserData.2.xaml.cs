/*
 * Fills a Xamarin.Forms page for editing user data from the view model's stored extra data. The
 * constructor connects the view model's CambiasteMundo command to closing the modal page, and the
 * appearing handler moves a control down on iOS. AlterarCampos runs on the main thread. It matches
 * each incoming field to stored entries by VariableValefiel, turns coded values into display text
 * through the view model's table list, and then fills the gender picker and txttest.
 */
using NorleTro.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTro.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NorleTro.Renderers;
using Prism.Navigation;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditUserData : ContentPage
    {
        public EditUserData()
        {
            InitializeComponent();

            // The command is set here only when the XAML supplies an EditUserDataViewModel as
            // binding context.
            if (BindingContext is EditUserDataViewModel viewModel)
                viewModel.CambiasteMundo = new Command(CambiasteMundoMethod);
        }

        public void ModificarCodigo(string codigo, string siguiente, string bloqueado)
        {
            InitializeComponent();
        }

        void onPageAppearing(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Only iOS gets this 23-unit top margin. Other platforms keep the margin from the
                // XAML.
                PRedencion.Margin = new Thickness(0, 23, 0, 0);
            }
        }



        async void CambiasteMundoMethod(object obj)
        {
            await Navigation.PopModalAsync();
        }

        public void AlterarCampos(List<Campos> campos)
        {
            // This code changes UI controls, so the work is queued on the main thread and can be
            // started from any thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                var viewModel = (EditUserDataViewModel)this.BindingContext;
                // Gathers stored entries that pass every filter below. The Genero case reads from
                // this list after a field's entries are processed.
                var listica = new List<DataAdicionalUpdateData>();
                var datoAnterior = viewModel.Usuario.DatoAdicional;
                var listaGenericas = viewModel.ListaTablas as List<ListaTabla>;

                // The three fixed entries come first, so a stored gender added later lands at
                // index 3 or higher.
                Genero.Items.Add("Seleccione");
                Genero.Items.Add("Masculino");
                Genero.Items.Add("Femenino");

                foreach (var campo in campos)
                {
                    // If there is no stored data, the lookup gives null and the field is skipped,
                    // the same as a field with no match.
                    var campoEncontrado = datoAnterior?.Where(x => x.VariableValefiel == campo.VariableValefiel).ToList();
                    if (campoEncontrado == null || campoEncontrado.Count == 0)
                        continue;

                    // This is declared once per field, so a table match found for one entry still
                    // applies to later entries and to the Texto case after the loop.
                    List<ListaTabla> tablaEncontrada = null;
                    foreach (var dato in campoEncontrado)
                    {
                        if (campo.ListaTabla == null)
                            continue;

                        switch ((Constants.ElementoFormularioEnum)campo.Interfaz)
                        {
                            case Constants.ElementoFormularioEnum.Email:
                            case Constants.ElementoFormularioEnum.Texto:
                                tablaEncontrada = listaGenericas.Where(x => x.Codigo == dato.Valor).ToList();
                                break;
                            default:
                                break;
                        }

                        if (tablaEncontrada != null && tablaEncontrada.Count > 0)
                        {
                            foreach (var eltabla in tablaEncontrada)
                            {
                                // The code is replaced by its display text. If there are several
                                // matches, the last one wins.
                                dato.Valor = eltabla.Texto;
                            }
                        }

                        if (string.IsNullOrEmpty(dato.Valor))
                            continue;

                        if (campo.Opciones == "Null")
                            campo.Opciones = null;

                        if (campo.Interfaz == (int)Constants.ElementoFormularioEnum.Aceptar)
                            continue;

                        if (campo.ListaTabla == null)
                            continue;

                        campo.Opciones = null;
                        // The value is appended once per ListaTabla element. For example, three
                        // elements and the value "M" give "MMM".
                        foreach (var elementoLista in campo.ListaTabla)
                        {
                            if (string.IsNullOrEmpty(campo.Opciones))
                                campo.Opciones = "";

                            campo.Opciones += dato.Valor;
                        }

                        listica.Add(dato);
                    }

                    switch ((Constants.ElementoFormularioEnum)campo.Interfaz)
                    {
                        case Constants.ElementoFormularioEnum.Genero:
                            var genero = listica.FirstOrDefault(x => x.VariableValefiel == campo.VariableValefiel);
                            if (!string.IsNullOrWhiteSpace(genero?.Valor))
                            {
                                Genero.Items.Add(genero.Valor.ToUpperInvariant());
                                Genero.SelectedIndex = Genero.Items.Count - 1;
                            }
                            break;
                        case Constants.ElementoFormularioEnum.Texto:
                            if (tablaEncontrada != null && tablaEncontrada.Count > 0)
                            {
                                // Uses the first table match left from the entry loop, so a Texto
                                // field shows its code's display text.
                                txttest.Text = tablaEncontrada[0].Texto;
                            }
                            break;
                        default:
                            break;
                    }
                }
            });
        }


    }
}
