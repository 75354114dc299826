/*
 * Fills ProductList with the welcome-kit awards through one catalog request each time the page
 * calls LoadData, and opens DetalleProductoWK with the tapped award under "ProductoWK".
 * ItemTappedCommand works on LastTappedItem, so that property has to be set before the command
 * runs; a null item does nothing.
 */
using System;
using System.Collections.Generic;
using NorleTro.Controls;
using NorleTro.Helpers;
using NorleTro.Models.Custom;
using NorleTro.Models.Rest;
using Prism.Commands;
using Prism.Navigation;

namespace NorleTro.ViewModels
{
    /// <summary>
    /// The welcome-kit gifts the member picks one from. They are the awards the account is
    /// offered while MostrarWelcomeKit is set, asked for as the home page asks for its full
    /// catalog; a tapped gift opens DetalleProductoWK.
    /// </summary>
    public class WelcomeKitPageViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Starts as an empty list, so the bound list has a value before LoadData finishes.
        /// </summary>
        private List<CatalogAwards> _productList = new List<CatalogAwards>();
        private CatalogAwards _lastTappedItem;

        public WelcomeKitPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            ItemTappedCommand = new DelegateCommand(OnItemTapped);
        }

        public DelegateCommand ItemTappedCommand { get; }

        public List<CatalogAwards> ProductList
        {
            get => _productList;
            set => SetProperty(ref _productList, value);
        }

        public CatalogAwards LastTappedItem
        {
            get => _lastTappedItem;
            set => SetProperty(ref _lastTappedItem, value);
        }

        public async void LoadData()
        {
            try
            {
                App.Instance.ShowPopupLoading(false);
                // If this call throws, ProductList keeps its previous value and the error goes
                // only to the debug output.
                ProductList = await DataAccess.DataAccess.GetPermiosValeFiel(new GetCatalogoPremios
                {
                    IDTipoCatalogo = -1,
                    SeleccionarTodos = true,
                    IDCategoria = -1,
                    RegInicial = 0,
                    PuntosDesde = 0,
                    PuntosHasta = 9999999,
                    Nombre = "",
                    IDOrdenamientoNuevo = 0,
                    IDIdioma = Constants.IdIdioma,
                    IDPersona = Settings.IdPersonaAutenticada,
                    IDCuenta = Settings.IdCuenta,
                    IDCatalogo = 99999,
                    IDPersonaUsuario = Settings.IdPersonaAutenticada,
                    PermitePtosVariables = false,
                    PermiteAlianzas = false
                });
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());
            }
            finally
            {
                // Runs on success and on failure alike, so the loading popup never stays up.
                App.Instance.HidePopup();
            }
        }

        private void OnItemTapped()
        {
            // The navigation is not awaited, so a failure in it is not observed here.
            if (LastTappedItem != null)
                _navigationService.NavigateAsync("DetalleProductoWK", new NavigationParameters { { "ProductoWK", LastTappedItem } });
        }
    }
}
