/*
 * Shows the menu entries the user may open that don't appear elsewhere, as a popup, and on a tap
 * closes the popup and pushes the matching page. OnAppearing filters
 * App.CurrentProgram.MenusAcceso to entries with PermiteAcceso, excluding IDs 913, 914, 915 and
 * 917, drops the first seven and binds the rest to listaMenus. The tap handler switches on IDMenu.
 * The two scanning entries check camera permission first and request it if needed, and show a
 * generic message dialog through the injected dialog service when it is refused.
 */
using Prism.Services.Dialogs;
using Rg.Plugins.Popup.Pages;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpMenu : PopupPage
    {
        /// <summary>
        /// Used only to show the camera-refused message from the tap handler.
        /// </summary>
        private readonly IDialogService _PopUpService;
        public PopUpMenu(IDialogService PopUpService)
        {
            InitializeComponent();
            _PopUpService = PopUpService;
        }

        private async void OnBackButtonClicked(object sender, EventArgs e)
        {
            // Pops the topmost popup with animation, closing this menu without opening any page.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        private void OnForwardButtonClicked(object sender, EventArgs e)
        {

        }

        protected override void OnAppearing()
        {
            var _dataResult = App.CurrentProgram.MenusAcceso.Where(p => p.PermiteAcceso && p.IDMenu != 913 && p.IDMenu != 914 && p.IDMenu != 915  && p.IDMenu != 917).ToList();
            // Math.Min keeps RemoveRange within bounds: with 10 entries the last 3 remain, and
            // with 5 entries all are removed and the list shows empty.
            _dataResult.RemoveRange(0, Math.Min(7, _dataResult.Count));
            listaMenus.FlowItemsSource = _dataResult;

            base.OnAppearing();
        }

        private async void listaMenus_FlowItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Blocks further taps while this one is handled; nothing in this class enables the
            // list again.
            listaMenus.IsEnabled = false;
            var itemSelected = (Models.MenusAcceso)e.Item;

            // This call is not awaited, so the push below starts while the popup is still closing.
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);

            // An IDMenu with no case here closes the popup and opens no page.
            switch (itemSelected.IDMenu)
            {
                case 916: //Novedades
                    Navigation.PushAsync(new NewsPage(new Prism.Navigation.NavigationParameters()));
                    break;
                case 918: //Misiones
                    Navigation.PushAsync(new MissionsPage());
                    break;
                case 919: //Contactanos
                    Navigation.PushAsync(new ContactPage());
                    break;
                case 920: //Notificaciones
                    Navigation.PushAsync(new NotificationsPage());
                    break;
                case 921: // Mis recibos
                    Navigation.PushAsync(new BillsPage());
                    break;
                case 944: // Canje de points
                    // A status that is already granted skips the request and opens the scanner
                    // directly.
                    var _cameraPermission = await Permissions.CheckStatusAsync<Permissions.Camera>();
                    if (_cameraPermission != PermissionStatus.Granted)
                    {
                        PermissionStatus status = await Permissions.RequestAsync<Permissions.Camera>();
                        if (status != PermissionStatus.Granted)
                        {

                            var _dialogParameters = new DialogParameters();
                            _dialogParameters.Add("Message", "Es necesario el acceso a la cámara para poder escanear tu código.");
                            _dialogParameters.Add("Button", "Aceptar");
                            _dialogParameters.Add("SVGImage", "SVGError.svg");
                            // CloseDialogCallback is empty, so after the message is dismissed the
                            // user stays on the current page.
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", _dialogParameters, CloseDialogCallback);
                        }
                        else
                        {
                            Navigation.PushAsync(new ScanCode(itemSelected.MenuTexto));
                        }
                    }
                    else
                    {
                        Navigation.PushAsync(new ScanCode(itemSelected.MenuTexto));
                    }
                    break;
                case 961: // Pago de servicios
                    Navigation.PushAsync(new PublicServicePay());
                    break;
                case 965: // Transferencia_Puntos
                    // Same permission flow as the 944 case, but it opens ScanTransferPoints.
                    var _cameraPermissionTransfer = await Permissions.CheckStatusAsync<Permissions.Camera>();
                    if (_cameraPermissionTransfer != PermissionStatus.Granted)
                    {
                        PermissionStatus status = await Permissions.RequestAsync<Permissions.Camera>();
                        if (status != PermissionStatus.Granted)
                        {

                            var _dialogParameters = new DialogParameters();
                            _dialogParameters.Add("Message", "Es necesario el acceso a la cámara para poder escanear tu código.");
                            _dialogParameters.Add("Button", "Aceptar");
                            _dialogParameters.Add("SVGImage", "SVGError.svg");
                            _PopUpService.ShowDialog("PopUp_MensajeGenerico", _dialogParameters, CloseDialogCallback);
                        }
                        else
                        {
                            Navigation.PushAsync(new ScanTransferPoints(itemSelected.MenuTexto));
                        }
                    }
                    else
                    {
                        Navigation.PushAsync(new ScanTransferPoints(itemSelected.MenuTexto));
                    }
                    break;
                case 967: // Cambio de Puntos a Soles
                    Navigation.PushAsync(new ChangePointsForMoney(itemSelected.MenuTexto));
                    break;
                // Opens the same page as the 967 case, passing this entry's own text.
                case 1064: // Canje de Puntos
                    Navigation.PushAsync(new ChangePointsForMoney(itemSelected.MenuTexto));
                    break;
            }
        }

        /// <summary>
        /// Passed to ShowDialog as its close callback; the dialog result is ignored.
        /// </summary>
        private void CloseDialogCallback(IDialogResult dialogResult)
        {
        }

    }
}
