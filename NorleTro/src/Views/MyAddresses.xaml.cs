/*
 * Lists addresses and hands taps to MyAddressesViewModel: selecting a row calls OnItemTapped and
 * clears the selection, the edit and delete gestures pass their bound AddressObj to
 * EditarDireccion or DeleteDireccion, and Update runs each time the page appears. Tapping a cell
 * also highlights it. lastCell holds the highlighted cell and lastCells every cell passed to
 * ChangeColorText, while the label and icon fields are scratch slots reused by that method.
 */
using NorleTro.Models;
using NorleTro.ViewModels;
using Xamarin.Forms;

namespace NorleTro.Views
{
    public partial class MyAddresses : ContentPage
    {
        

        ViewCell lastCell;
        Label titleLabelDireccion;
        Label titleLabelCiudad;
        Label titleLabelCiudadText;
        Label titleLabelDepartamento;
        Label titleLabelDepartamentoText;
        Label titleLabelEditar;
        FontImageSource fontIconEliminar;
        FontImageSource fontIconEditar;
        System.Collections.Generic.List<ViewCell> lastCells = new System.Collections.Generic.List<ViewCell> { };

        public MyAddresses()
        {
            InitializeComponent();
        }
        void Mision_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem below raises ItemSelected again with null, which this check
            // ignores.
            if (e.SelectedItem != null)
            {

                ((MyAddressesViewModel)BindingContext).OnItemTapped((AddressObj)e.SelectedItem);
                ((ListView)sender).SelectedItem = null;
            }
        }
        void ViewCell_Tapped(object sender, System.EventArgs e)
        {
            // The earlier cell is reset here, but the second ChangeColorText call repaints it with
            // TextColorBold through lastCells, so it ends bold rather than normal unless the same
            // cell was tapped again.
            if (lastCell != null)
            {
                lastCell.View.BackgroundColor = Color.Transparent;
                ChangeColorText(lastCell, "NormalTextColor");
            }

            var viewCell = (ViewCell)sender;

            // Without a view nothing is recolored and lastCell keeps its old value.
            if (viewCell.View != null)
            {
                ChangeColorText(viewCell, "InvertedTextColor");
                viewCell.View.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["PrimaryColor"];
                lastCell = viewCell;
            }
        }
        /// <summary>
        /// Finds eight named elements in the cell's view and paints them with the given resource
        /// color, then paints the same elements in every other cell of lastCells with
        /// TextColorBold. Each name must exist in every cell, since a missing one casts to null and
        /// the color assignment throws.
        /// </summary>
        void ChangeColorText(ViewCell viewCell, string stringColorText)
        {
            titleLabelDireccion = (Label)viewCell.View.FindByName("LabelDireccion");
            titleLabelCiudad = (Label)viewCell.View.FindByName("LabelCiudad");
            titleLabelCiudadText = (Label)viewCell.View.FindByName("LabelCiudadText");
            titleLabelDepartamento = (Label)viewCell.View.FindByName("LabelDepartamento");
            titleLabelDepartamentoText = (Label)viewCell.View.FindByName("LabelDepartamentoText");
            titleLabelEditar = (Label)viewCell.View.FindByName("LabelEditar");
            fontIconEliminar = (FontImageSource)viewCell.View.FindByName("FontIconEliminar");
            fontIconEditar = (FontImageSource)viewCell.View.FindByName("FontIconEditar");

            titleLabelDireccion.TextColor = titleLabelCiudad.TextColor = titleLabelCiudadText.TextColor = titleLabelDepartamento.TextColor = titleLabelEditar.TextColor =
                fontIconEliminar.Color = fontIconEditar.Color = titleLabelDepartamentoText.TextColor = (Color)Xamarin.Forms.Application.Current.Resources[stringColorText];

            foreach (var lstviewCell in lastCells)
            {
                if (lstviewCell != viewCell)
                {
                    titleLabelDireccion = (Label)lstviewCell.View.FindByName("LabelDireccion");
                    titleLabelCiudad = (Label)lstviewCell.View.FindByName("LabelCiudad");
                    titleLabelCiudadText = (Label)lstviewCell.View.FindByName("LabelCiudadText");
                    titleLabelDepartamento = (Label)lstviewCell.View.FindByName("LabelDepartamento");
                    titleLabelDepartamentoText = (Label)lstviewCell.View.FindByName("LabelDepartamentoText");
                    titleLabelEditar = (Label)lstviewCell.View.FindByName("LabelEditar");
                    fontIconEliminar = (FontImageSource)lstviewCell.View.FindByName("FontIconEliminar");
                    fontIconEditar = (FontImageSource)lstviewCell.View.FindByName("FontIconEditar");

                    titleLabelDireccion.TextColor = titleLabelCiudad.TextColor = titleLabelCiudadText.TextColor = titleLabelDepartamento.TextColor = titleLabelEditar.TextColor =
                    fontIconEliminar.Color = fontIconEditar.Color = titleLabelDepartamentoText.TextColor = (Color)Xamarin.Forms.Application.Current.Resources["TextColorBold"];
                }
            }

            // The cell is added on every call with no duplicate check, so a cell recolored twice
            // is listed twice.
            lastCells.Add(viewCell);
        }
        /// <summary>
        /// Calls Update on every appearance, before the base handler runs.
        /// </summary>
        protected override void OnAppearing()
        {
            ((MyAddressesViewModel)BindingContext).Update();
            base.OnAppearing();
        }
        void TapGestureEdit_Tapped(object sender, System.EventArgs e)
        {
            // The gesture's Parameter carries the row's bound item, cast to AddressObj.
            var tappedEventArgs = (TappedEventArgs)e;
            ((MyAddressesViewModel)BindingContext).EditarDireccion((AddressObj)tappedEventArgs.Parameter);
        }
        async void TapGestureDelete_Tapped(object sender, System.EventArgs e)
        {
            var tappedEventArgs = ((TappedEventArgs)e);
            await ((MyAddressesViewModel)this.BindingContext).DeleteDireccion((AddressObj)tappedEventArgs.Parameter);
        }

    }
}
