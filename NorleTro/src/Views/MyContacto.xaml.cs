/*
 * Code-behind for a contacts page that forwards list selection and label taps to its
 * BindingContext, which must be a MyContactoViewModel or the casts throw. Tapping a cell
 * highlights it with the PrimaryColor resource and inverted text, and restores the previously
 * highlighted cell. On each appearance the view model is refreshed.
 */
using System;
using System.Collections.Generic;
using NorleTro.Models;
using NorleTro.ViewModels;
using Xamarin.Forms;

namespace NorleTro.Views
{
    public partial class MyContacto : ContentPage
    {
        /// <summary>
        /// The currently highlighted cell, so the next tap can clear its background and text color.
        /// </summary>
        private ViewCell lastCell;
        private Label TitleIDContacto;
        private Label TitleCorreo;
        private Label TitleCelular;
        private Label txtIDContacto;
        private Label txtCorreo;
        private Label txtCelular;
        private Label txtEditar;
        /// <summary>
        /// Grows by one entry on every tap, repeats included, because ChangeColorText adds without
        /// checking.
        /// </summary>
        List<ViewCell> lastCells = new List<ViewCell>();
        public MyContacto()
        {
            InitializeComponent();
        }
        void Contacto_ItemSelected(System.Object sender, SelectedItemChangedEventArgs e)
        {
            // Resetting SelectedItem to null raises this handler again with null, and this check
            // ends that second call.
            if (e.SelectedItem != null)
            {
                ((MyContactoViewModel)BindingContext).OnItemTapped((ContactObj)e.SelectedItem);
                ((ListView)sender).SelectedItem = null;
                // Runs only when a CheckoutPageViewModel instance exists.
                CheckoutPageViewModel.Instance?.asignarEditContacto();
            }
        }

        private void ViewCell_Tapped_Contact(object sender, EventArgs e)
        {
            // On the first tap nothing is highlighted yet, so there is nothing to restore.
            if (lastCell != null)
            {
                lastCell.View.BackgroundColor = Color.Transparent;
                ChangeColorText(lastCell, "NormalTextColor");
            }

            ViewCell viewCell = (ViewCell)sender;


            // A cell without a View is neither highlighted nor remembered as lastCell.
            if (viewCell.View != null)
            {
                ChangeColorText(viewCell, "InvertedTextColor");
                viewCell.View.BackgroundColor = (Color)Application.Current.Resources["PrimaryColor"];
                lastCell = viewCell;
            }
        }

        /// <summary>
        /// All seven named labels must exist in the cell's view, or setting TextColor throws.
        /// Example: tap A, then B. A is first set to NormalTextColor. The loop then sets A, already
        /// in lastCells, to TextColorBold while B gets InvertedTextColor.
        /// </summary>
        private void ChangeColorText(ViewCell viewCell, string stringColor)
        {
            TitleIDContacto = (Label)viewCell.View.FindByName("LabelTitleContacto");
            TitleCorreo = (Label)viewCell.View.FindByName("LabelTitleCorreo");
            TitleCelular = (Label)viewCell.View.FindByName("LabelTitleCelular");
            txtEditar = (Label)viewCell.View.FindByName("LabelEditar");
            txtIDContacto = (Label)viewCell.View.FindByName("LabelContacto");
            txtCorreo = (Label)viewCell.View.FindByName("LabelCorreo");
            txtCelular = (Label)viewCell.View.FindByName("LabelCelular");

            TitleIDContacto.TextColor = TitleCorreo.TextColor = TitleCelular.TextColor = txtIDContacto.TextColor = txtCorreo.TextColor = txtEditar.TextColor = txtCelular.TextColor = (Color)Application.Current.Resources[stringColor];
            foreach (var cell in lastCells)
            {
                if (cell != viewCell)
                {
                    TitleIDContacto = (Label)cell.View.FindByName("LabelTitleContacto");
                    TitleCorreo = (Label)cell.View.FindByName("LabelTitleCorreo");
                    TitleCelular = (Label)cell.View.FindByName("LabelTitleCelular");
                    txtEditar = (Label)cell.View.FindByName("LabelEditar");
                    txtIDContacto = (Label)cell.View.FindByName("LabelContacto");
                    txtCorreo = (Label)cell.View.FindByName("LabelCorreo");
                    txtCelular = (Label)cell.View.FindByName("LabelCelular");

                    TitleIDContacto.TextColor = TitleCorreo.TextColor = TitleCelular.TextColor = txtIDContacto.TextColor = txtCorreo.TextColor = txtEditar.TextColor = txtCelular.TextColor = (Color)Application.Current.Resources["TextColorBold"];
                }
            }
            // Added after the loop, so this cell is skipped now but reset on later taps.
            lastCells.Add(viewCell);

        }

        protected override void OnAppearing()
        {
            ((MyContactoViewModel)BindingContext).Update();
            base.OnAppearing();
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The tap's parameter must be a ContactObj, which is handed to ActualizarContacto.
            var tapped = e as TappedEventArgs;
            await ((MyContactoViewModel)BindingContext).ActualizarContacto((ContactObj)tapped.Parameter);
        }
    }
}
