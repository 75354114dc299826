/*
 * Shows one catalog award and the redemption fields the user must fill in before checkout.
 * OnNavigatedTo reads the award from the "ProductoWK" parameter, fills the display properties and
 * copies its ParametrosRedimir into Data. Agregar, bound through SaveCommand, checks every entry
 * and collects all the error messages into one generic popup. When every entry passes, it encodes
 * the values into a string, replaces App.Cart with a one-item cart and navigates to CheckoutPage.
 * The encoded string goes into that cart item, and readable label and value lists go along as
 * navigation parameters.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using NorleTro.Controls;
using NorleTro.Models;
using NorleTro.Models.Rest;
using Xamarin.Essentials;

namespace NorleTro.ViewModels
{
    public class DetalleProductoWKViewModel : ViewModelBase
    {
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// The only dialog service this class uses; it shows the validation error popup.
        /// </summary>
        private readonly IDialogService _PopUpService;
       
        private CatalogAwards itemSelected;
        public CatalogAwards ItemSelected
        {
            get => itemSelected;
            set => SetProperty(ref itemSelected, value);
        }

        private string urlImg;
        public string UrlImg
        {
            get => urlImg;
            set => SetProperty(ref urlImg, value);
        }
        private string titulo;
        public string Titulo
        {
            get => titulo;
            set => SetProperty(ref titulo, value);
        }

        private string puntos;
        public string Puntos
        {
            get => puntos;
            set => SetProperty(ref puntos, value);
        }

        private string descripcion;
        public string Descripcion
        {
            get => descripcion;
            set => SetProperty(ref descripcion, value);
        }

        private ObservableCollection<RedencionParametros> _Data;
        public ObservableCollection<RedencionParametros> Data
        {
            get => _Data;
            set => SetProperty(ref _Data, value);
        }

        public DelegateCommand SaveCommand { get; set; }
        
        private int altoLista;

        public int AltoLista
        {
            get { return altoLista; }
            set { SetProperty(ref altoLista, value); }
        }

        public DetalleProductoWKViewModel(INavigationService navigationService, IDialogService dialogService, IDialogService PopUpService)
        {
            _navigationService = navigationService;
            _PopUpService = PopUpService;

            SaveCommand = new DelegateCommand(Agregar);
        }

        /// <summary>
        /// Builds three strings from Data in one pass. textoCadenaBase holds "IDCodigo_value$" per
        /// entry for the cart, and textoMuestra and valorMuestra hold matching newline-separated
        /// labels and values for checkout. For example, entries 3 with "123" and 4 with "X9" give
        /// "3_123$4_X9$".
        /// </summary>
        private async void Agregar()
        {
           
            String textoMuestra = String.Empty;
            String valorMuestra = String.Empty;
            String textoCadenaBase = String.Empty;
            bool error = false;
            String texto = String.Empty;


            foreach (var item in Data)
            {
               
                // Entries of type "D" skip regex checking and use ValorDefault formatted as
                // yyyy-MM-dd, so ValorDefault must have a value or .Value throws.
                if (item.TipoDato == "D")
                {
                    textoCadenaBase += item.IDCodigo + "_"+ item.ValorDefault.Value.ToString("yyyy-MM-dd") +"$";
                    textoMuestra = textoMuestra + item.Descripcion + Environment.NewLine;
                    valorMuestra = valorMuestra + item.ValorDefault.Value.ToString("yyyy-MM-dd") + Environment.NewLine;
                }
                else
                {
                    // Match searches the whole input, so an unanchored pattern accepts any value
                    // that merely contains a match.
                    Regex regex = new Regex(item.ExpresionRegular);
                    
                    // A null value fails the same way as a non-matching one. Errors accumulate
                    // rather than stopping the loop, so the popup lists every invalid field, one
                    // message per line.
                    if (item.Valor == null)
                    {
                        error = true;
                        texto = texto + item.MensajeError + Environment.NewLine;
                    }
                    else if (regex.Match(item.Valor).Success)
                    {
                        textoCadenaBase += item.IDCodigo + "_" + item.Valor + "$";
                        textoMuestra = textoMuestra + item.Descripcion + Environment.NewLine;
                        valorMuestra = valorMuestra + item.Valor + Environment.NewLine;
                    }
                    else                    
                    {
                        error = true;
                        texto = texto + item.MensajeError + Environment.NewLine;
                    }
                    

                }
            }

            if (error)
            {
                DialogParameters popupParameters = new DialogParameters();
                popupParameters.Add("Message", texto);
                popupParameters.Add("Button", "Aceptar");
                popupParameters.Add("SVGImage", "SVGError.svg");

                _PopUpService.ShowDialog("PopUp_MensajeGenerico", popupParameters, CloseDialogCallback);
            }
            else
            {
                CartItem c = new CartItem
                {
                    Amount = 1,
                    SelectedProduct = ItemSelected,
                    Caracteristica = "",
                    IdCaracteristica = 0,
                    
                    DatosRedencion = textoCadenaBase
                    

                };
                // A new Cart replaces the old one, so earlier items are dropped and checkout holds
                // just this product with Amount 1.
                App.Cart = new Cart();
                App.Cart.Items.Add(c);


                // textoMuestra is empty here only when Data has no entries, because each accepted
                // entry appends at least a newline.
                if (String.IsNullOrEmpty(textoMuestra))
                {
                    await _navigationService.NavigateAsync("CheckoutPage");
                }
                else
                {
                    // Line n of txtVariables and line n of txtValores belong to the same entry.
                    NavigationParameters navigationParams = new NavigationParameters();
                    navigationParams.Add("txtVariables", textoMuestra);
                    navigationParams.Add("txtValores", valorMuestra);
                    await _navigationService.NavigateAsync("CheckoutPage", navigationParams);
                }
               
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                // Without this key nothing is loaded and every bound property keeps its earlier
                // value.
                if (!parameters.ContainsKey("ProductoWK"))
                    return;
                Data = new ObservableCollection<RedencionParametros>();
                // Assigning the backing field bypasses SetProperty, so no change notification is
                // raised for ItemSelected.
                itemSelected = (CatalogAwards)parameters["ProductoWK"];
                // Each parameter row gets 65 units of list height; three parameters give 195.
                AltoLista = itemSelected.ParametrosRedimir.Count() * 65;
                foreach (RedencionParametros item in itemSelected.ParametrosRedimir)
                {
                    Data.Add(item);
                }
                UrlImg = ItemSelected.ImagenApaisadaRutaAbs;
                Titulo = ItemSelected.NombreCorto;
                Descripcion = ItemSelected.Descripcion;
                // For example, 1500 points display as "1500 Puntos".
                Puntos = string.Format("{0} Puntos", ItemSelected.Puntos);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
          
        }

        private async void CloseDialogCallbackBackReload(IDialogResult dialogResult)
        {
            await _navigationService.NavigateAsync("ShoppingCartPage");
        }
        /// <summary>
        /// Close callback for the error popup; it does nothing, so the user stays on this page to
        /// correct the values.
        /// </summary>
        private async void CloseDialogCallback(IDialogResult dialogResult)
        {
           
        }
    }
}
