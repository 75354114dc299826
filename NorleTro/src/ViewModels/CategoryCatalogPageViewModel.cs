/*
 * Loads the catalog categories for the current account into a bindable collection and opens the
 * catalog page when a category is tapped. Loading starts from the constructor and from both
 * navigation hooks. The _procesando flag makes any call that arrives while a load is in progress
 * return at once. Each load shows a loading popup and hides it on both success and failure. A
 * failure is reported to App Center Crashes and its message is shown in the generic popup. A tap
 * sends an analytics event, navigates with the selected category as a parameter, and then clears
 * the selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using Prism.Commands;
using Prism.Common;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using NorleTro.Controls;
using NorleTro.DataAccess;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Models.Custom;
using NorleTro.Models.Rest;
using Microsoft.AppCenter.Crashes;
using System.Runtime.CompilerServices;
using Prism.Services.Dialogs;
using Prism.AppModel;
using NorleTro.Models.Enums;
using NorleTro.Services;
using Xamarin.Forms;
using NorleTro.Views;

namespace NorleTro.ViewModels
{
	public class CategoryCatalogPageViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly IDialogService _PopUpService;
        private IPageDialogService _dialogService;
        /// <summary>
        /// Set while a category load runs. While it is true, GetCategorias does nothing, so the
        /// constructor and the two navigation hooks cannot start overlapping requests.
        /// </summary>
        private bool _procesando;
        private CatalogCategory _categoryItemSelected;
        private ObservableCollection<CatalogCategory> _categoryItems;
        private int _HeightLista;
        public string Title { get; set; } = "Catálogo";

        public CategoryCatalogPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            
            // Exceptions raised during setup are written to the console and are not rethrown.
            try
            {
               
                ItemTappedCommand = new DelegateCommand(CategoryItemTapped);
                _navigationService = navigationService;
                _dialogService = dialogService;
                _PopUpService = PopUpService;
                // An empty collection is assigned first, so bindings have a non-null list until
                // the asynchronous load replaces it.
                CategoryItems = new ObservableCollection<CatalogCategory>();
                // GetCategorias is async void, so the constructor returns before the categories
                // arrive.
                GetCategorias();
            }

            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Callers cannot await this method or observe its exceptions, so every error is handled in
        /// its own catch block.
        /// </summary>
        public async void GetCategorias()
        {
            try
            {
                if (!_procesando)
                {
                    App.Instance.ShowPopupLoading();
                    _procesando = true;
                    var resultCall = await DataAccess.DataAccess.GetCategoriasCatalogoValeFiel(new GetCategoriasCatalogo
                    {
                        IDCuenta = Settings.IdCuenta,
                        IDCatalogo=int.MinValue,
                        IDTipoCatalogo=-32768
                    });


                    // The whole collection is replaced rather than filled item by item, so
                    // SetProperty raises one change notification for CategoryItems.
                    CategoryItems = resultCall;

                    // The flag is cleared only after the result is assigned, so the next load can
                    // start only once this one has finished.
                    _procesando = false;
                    App.Instance.HidePopup();
                }
            }
            catch (Exception ex)
            {
                // The flag is reset here as well, so a later navigation can retry the load. The
                // loading popup is hidden before the error popup opens.
                Crashes.TrackError(ex);
                _procesando = false;
                App.Instance.HidePopup();
                var paramatersDialog = new DialogParameters
                {
                    { "Message", ex.Message },
                    { "Button", "Aceptar" },
                    { "SVGImage", "SVGError.svg" }
                };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", paramatersDialog);
            }
        }

        public CatalogCategory CategoryItemSelected
        {
            get => _categoryItemSelected;
            set => SetProperty(ref _categoryItemSelected, value);
        }

        public ObservableCollection<CatalogCategory> CategoryItems
        {
            get => _categoryItems;
            set => SetProperty(ref _categoryItems, value);
        }

        public DelegateCommand ItemTappedCommand { get; }

        /// <summary>
        /// Runs from ItemTappedCommand and does nothing unless a category is selected.
        /// </summary>
        private void CategoryItemTapped()
        {
            if (CategoryItemSelected != null)
            {
                // On Android, and only when the tabbed main page instance exists, its tab switch
                // runs before navigation starts.
                if (MainPage_Tabbed.instance != null && Device.RuntimePlatform == "Android" )
                {
                    MainPage_Tabbed.instance.SwitchingTabedPagePrincipal();
                }
                var parameters = new NavigationParameters {
                        { "Category", CategoryItemSelected }
                    };

                // Enum.GetName returns the member name as text, here "Catalogo", which is sent as
                // the analytics content type.
                var ContentType = Enum.GetName(typeof(enumsAnalytics.ContentType), enumsAnalytics.ContentType.Catalogo);
                Services.GasCall.Track_Event("select_content", new Dictionary<string, string>
                                    {
                                        { "kParameterContentType", ContentType },
                                        { "ParameterTarget", "catalogo" },
                                        { "ParameterLocation", "general" },
                                        { "ParameterType", "btn"},
                                        { "ParameterText", CategoryItemSelected.Descripcion1.ToString()},
                                        { "kParameterItemID", CategoryItemSelected.IDCodigo.ToString() },
                                        { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() },
                                    });
                // NavigateAsync is not awaited, so the selection is cleared as soon as navigation
                // starts. Clearing it lets the next tap set a fresh selection.
                _navigationService.NavigateAsync("CatalogPage", parameters);
                CategoryItemSelected = null;
            }

        }


        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            // Both this hook and OnNavigatedTo reload the categories. If the first load is still
            // running, the _procesando guard turns the second call into a no-op.
            GetCategorias();
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            GetCategorias();
        }
        public int HeightLista
        {
            get
            {
                return _HeightLista;
            }

            set
            {
                SetProperty(ref _HeightLista, value);
            }
        }
    }
}
