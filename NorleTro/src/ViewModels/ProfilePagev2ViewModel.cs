/*
 * Backs a profile page: Iniciar shows a loading popup, reloads the current user account and copies
 * card and text sizes from App. It then starts a card-image request without awaiting it; when that
 * request finishes, the user name and account uuid are written on the main thread. Profile menu
 * items are read from parametric menu 11 on the first load and cached on App for later loads.
 * Tapping an item records an analytics event and then either closes the session or navigates to
 * the item's route. ConUrl and Instance are static, so they are shared across instances.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTro.Controls;
using NorleTro.DataAccess;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Models.Enums;
using NorleTro.Services;
using NorleTro.Views;
using Xamarin.Forms;

using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter;

namespace NorleTro.ViewModels
{
    public class ProfilePagev2ViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Set in the constructor, so it always refers to the most recently created instance.
        /// </summary>
        public static ProfilePagev2ViewModel Instance;
        /// <summary>
        /// Static backing field: every instance reads the same value, but SetProperty raises a
        /// change notification only on the instance whose setter ran.
        /// </summary>
        public static bool _ConUrl;
        private string _idAppCenter;
        private int _HeightTarjeta;
        private int _WidthTarjeta;
        private Thickness _HeightTexto;
        private string _userFullName;
        private string _accountId;
        private string _nombreprograma;

        /// <summary>
        /// These styles and colors are read from application resources when the instance is
        /// created, so those resources must already be loaded. Both icon colors start from the same
        /// resource key.
        /// </summary>
        private Style _StyleFrameQR = (Style)Application.Current.Resources["FrameBarCodeQRGR"];
        private Style _StyleFrameBarCode = (Style)Application.Current.Resources["FrameBarCodeQRPC"];
        private Color _ColorIconQR = (Color)Application.Current.Resources["ColorQRBarCode"];
        private Color _ColorIconBarCode = (Color)Application.Current.Resources["ColorQRBarCode"];

        private SubMenus _itemsHelpsSelected;
        private List<SubMenus> _itemsList;

        /// <summary>
        /// Guard that keeps Iniciar from starting a second profile load while one is running.
        /// </summary>
        private bool _procesandoProfile;
        private readonly IPageDialogService _dialogService;
        public DelegateCommand ItemTappedCommand { get; set; }



        public bool ConUrl
        {
            get => _ConUrl;
            set => SetProperty(ref _ConUrl, value);
        }

        public string IdAppCenter
        {
            get => _idAppCenter;
            set => SetProperty(ref _idAppCenter, value);
        }

        public int HeightTarjeta
        {
            get => _HeightTarjeta;
            set => SetProperty(ref _HeightTarjeta, value);
        }
        public int WidthTarjeta
        {
            get => _WidthTarjeta;
            set => SetProperty(ref _WidthTarjeta, value);
        }
        public Thickness HeightTexto
        {
            get => _HeightTexto;
            set => SetProperty(ref _HeightTexto, value);
        }

        public string UserFullName
        {
            get => _userFullName;
            set => SetProperty(ref _userFullName, value);
        }
        public string AccountId
        {
            get => _accountId;
            set => SetProperty(ref _accountId, value);
        }
        public string NombrePrograma
        {
            get => _nombreprograma;
            set => SetProperty(ref _nombreprograma, value);
        }
        public Style StyleFrameQR
        {
            get => _StyleFrameQR;
            set => SetProperty(ref _StyleFrameQR, value);
        }
        public Style StyleFrameBarCode
        {
            get => _StyleFrameBarCode;
            set => SetProperty(ref _StyleFrameBarCode, value);
        }
        public Color ColorIconQR
        {
            get => _ColorIconQR;
            set => SetProperty(ref _ColorIconQR, value);
        }
        public Color ColorIconBarCode
        {
            get => _ColorIconBarCode;
            set => SetProperty(ref _ColorIconBarCode, value);
        }

        public SubMenus ItemsHelpsSelected
        {
            get => _itemsHelpsSelected;
            set => SetProperty(ref _itemsHelpsSelected, value);
        }
        public List<SubMenus> ItemsList
        {
            get => _itemsList;
            set => SetProperty(ref _itemsList, value);
        }



        /// <summary>
        /// NombrePrograma reads App.CurrentProgram here, so App.CurrentProgram must be set before
        /// this view model is built.
        /// </summary>
        public ProfilePagev2ViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            Instance = this;
            _navigationService = navigationService;
            _dialogService = dialogService;
            ItemTappedCommand = new DelegateCommand(CategoryItemTapped);
            NombrePrograma = App.CurrentProgram.Programa;
        }



        /// <summary>
        /// Async void: callers cannot await it, and every exception is handled inside. The account
        /// is reloaded on each call, even when the guard stops the rest of the load.
        /// </summary>
        public async void Iniciar()
        {
            try
            {
                App.Instance.ShowPopupLoading(false);
                App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(Settings.IdCuenta);
                if (!_procesandoProfile)
                {
                    UserFullName = string.Empty;
                    _procesandoProfile = true;
                    // Not awaited: IdAppCenter is set on a continuation thread whenever the
                    // install id arrives, which can be after Iniciar returns.
                    AppCenter.GetInstallIdAsync().ContinueWith(arg =>
                    {
                        IdAppCenter = arg.Result.Value.ToString();
                    });
                    //zona de ajuste al tamaño de pantalla
                    HeightTarjeta = App.HeightTarjeta;
                    WidthTarjeta = App.WidthTarjeta;
                    HeightTexto = App.HeightTexto;
                    var AppScreenHeightTarjeta = AppScreen.HeightTarjeta;
                    var AppScreenWidthTarjeta = AppScreen.WidthTarjeta;
                    var AppScreenHeightTexto = AppScreen.HeightTexto;
                    //fin zona de ajuste resolucion
                    try
                    {
                        // Not awaited: the continuation runs when the card-image request ends.
                        // Reading arg.Result rethrows a failed request's exception inside the
                        // continuation, where the surrounding catch cannot see it.
                        DataAccess.DataAccess.GetImageCardAsync(App.CurrentUserAccount.AccountId.ToString()).ContinueWith(arg =>
                        {
                            ConUrl = false;
                            var id = arg.Result;
                            // Name and account uuid are set on the main thread so bound controls
                            // update from the UI thread.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                List<string> wordsArray = App.CurrentUserAccount.User.Name.Split(' ').ToList();
                                UserFullName = App.CurrentUserAccount.User.Nombres;
                                AccountId = App.CurrentAccount.Uuid;
                            });

                        });

                    }
                    catch (Exception ex)
                    {
                        Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                    }




                    // The guard is cleared before the menu load and before the card continuation
                    // finishes, so a new call can start while that callback is still pending.
                    _procesandoProfile = false;
                    // The first load requests menu 11 and stores the list on App. Later loads,
                    // from any instance, reuse that same list object without another request.
                    if (App.CurrentItemsProfileMenu == null)
                    {
                        var HelpsList = await DataAccess.DataAccess.GetParametricMenu(11);
                        ItemsList = HelpsList.SubMenuSeccion.SubMenus;
                        App.CurrentItemsProfileMenu = ItemsList;
                    }
                    else
                    {
                        ItemsList = App.CurrentItemsProfileMenu;
                    }

                    App.Instance.HidePopup();
                }
            }
            catch (Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                _procesandoProfile = false;
                App.Instance.HidePopup();
            }
        }

        /// <summary>
        /// Does nothing except clear the selection when no item is selected. The analytics
        /// ParameterText is empty when MenuTexto is null.
        /// </summary>
        private void CategoryItemTapped()
        {
            if (ItemsHelpsSelected != null)
            {
                if (ItemsHelpsSelected.URLRedirection != null)
                {
                    ItemsHelpsSelected.URLRedirection.ToString();
                }

                if (ItemsHelpsSelected.MenuTexto != null)
                {
                    ItemsHelpsSelected.MenuTexto.ToString();
                }

                GasCall.Track_Event("select_content", new Dictionary<string, string>
                {
                    { "kParameterContentType", Enum.GetName(typeof(enumsAnalytics.ContentType), enumsAnalytics.ContentType.Mi_Cuenta) },
                    { "ParameterTarget", "perfil" },
                    { "ParameterLocation", "general" },
                    { "ParameterType", "button" },
                    { "ParameterText", ItemsHelpsSelected.MenuTexto != null ? ItemsHelpsSelected.MenuTexto.ToString() : "" },
                    { "kParameterItemID", ItemsHelpsSelected.IDMenu.ToString() },
                    { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString() },
                });

                // ObjectType "1" closes the session. The early return skips both navigation and
                // BorrarSeleccionado for that item.
                if (ItemsHelpsSelected.ObjectType.Equals("1"))
                {
                    CloseSession();
                    return;
                }

                // The item's URLRedirection is used as the navigation route; the navigation is not
                // awaited.
                _navigationService.NavigateAsync(ItemsHelpsSelected.URLRedirection);
            }

            ProfilePagev2.Instance.BorrarSeleccionado();
        }

        /// <summary>
        /// FlagOpenDynamicLink is set before any check, so it stays set even if the user cancels
        /// the logout. A null or empty cart logs out at once. Otherwise the user must confirm
        /// before the session is deleted and navigation returns to login.
        /// </summary>
        private async void CloseSession()
        {
            try
            {
                MainPageViewModel.FlagOpenDynamicLink = true;
                if (App.Cart == null || !App.Cart.Items.Any())
                {
                    Settings.DeleteSession();
                    App.Instance.ClearNavigationToLogin();
                }
                else
                {
                    var texto = System.Text.Encoding.Default.GetBytes("Tiene productos en el carrito ¿Está seguro que desea salir?");
                    var textof = System.Text.Encoding.UTF8.GetString(texto);
                    // The answer is true only for "Si"; "No" leaves the session and the cart as
                    // they are.
                    var answer = await _dialogService.DisplayAlertAsync(string.Empty, textof, "Si", "No");

                    if (!answer)
                        return;

                    Settings.DeleteSession();
                    App.Instance.ClearNavigationToLogin();
                }
            }
            catch (Exception ex2)
            {
            }
        }
    }
}
