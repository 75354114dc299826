/*
 * Lists the service-payment categories and opens a payment page for the chosen one. The
 * constructor starts loading categories without awaiting, and the popup is hidden in finally
 * whether or not the request succeeds. RegisterCommand records an analytics event and navigates
 * with the selected category as "CurrentServicio". The page title comes from the "TitleMenu"
 * navigation parameter.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using NorleTro.DataAccess;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Models.Enums;
using NorleTro.Models.Rest;
using NorleTro.Services;
using Xamarin.Forms;

namespace NorleTro.ViewModels
{
    public class PublicServicePayViewModel : Controls.ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private CategoriaServicio _categoriaSelected;
        private List<CategoriaServicio> _categorias;

        public CategoriaServicio CategoriaSelected
        {
            get { return _categoriaSelected; }
            set { this.SetProperty(ref _categoriaSelected, value); }
        }

        public List<CategoriaServicio> Categorias
        {
            get { return _categorias; }
            set { this.SetProperty(ref _categorias, value); }
        }

        public DelegateCommand RegisterCommand { get; }

        private string _title;
        public string Title
        {
            get { return _title; }
            set { this.SetProperty(ref _title, value); }
        }

        public PublicServicePayViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            RegisterCommand = new DelegateCommand(RegisterAsync);
            // Loading starts in the constructor and is not awaited. If the request fails the
            // loading popup is hidden and no categories are shown.
            Iniciar();
        }

        public async void Iniciar()
        {
            App.Instance.ShowPopupLoading(false);
            try
            {
                // On failure Categorias keeps its previous value, which is null on the first load.
                Categorias = await DataAccess.DataAccess.GetCategoriasServicio();
            }
            catch (Exception)
            {
            }
            finally
            {
                App.Instance.HidePopup();
            }
        }
        private async void RegisterAsync()
        {
            var picker = CategoriaSelected;
            // Without a selection the command does nothing, and no analytics event is sent.
            if (CategoriaSelected != null)
            {
                GasCall.Track_Event("select_content", new Dictionary<string, string>
                {
                    { "ParameterTarget", "pago_servicios" },
                    { "ParameterLocation", "general" },
                    { "ParameterType", "btn" },
                    { "ParameterText", CategoriaSelected.Categoria },
                    { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() }
                });

                // Category id 115 opens CellularRecharger; every other id opens ServicioPay. Both
                // pages receive the same "CurrentServicio" parameter, and neither navigation is
                // awaited.
                if(CategoriaSelected.IDCategoria==115)
                {
                    var navigationParams = new NavigationParameters
                    {
                        { "CurrentServicio", CategoriaSelected }
                    };
                    _navigationService.NavigateAsync(nameof(Views.CellularRecharger), navigationParams);
                }
                else
                {
                    var navigationParams = new NavigationParameters
                    {
                        { "CurrentServicio", CategoriaSelected }
                    };
                    _navigationService.NavigateAsync(nameof(Views.ServicioPay), navigationParams);
                }
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Title is only overwritten when "TitleMenu" is present, so a navigation without it
            // keeps the earlier title.
            if (parameters["TitleMenu"] != null)
            {
                Title = (string)parameters["TitleMenu"];
            }
        }
    }
}
