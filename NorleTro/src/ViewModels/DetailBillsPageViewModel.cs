/*
 * View model for a bill detail page. On navigation it reads a Bill from the "Bill" parameter,
 * shows a loading popup, and fetches that bill's detail using the account id in Settings and the
 * bill's image id. From the detail's status causes it sets two visibility flags and a list height.
 * If that load fails, it hides the popup and opens a generic error dialog. The image command reads
 * BillDetail, so it relies on the load having finished.
 */
using System;
using Prism.Commands;
using Prism.Navigation;
using System.Linq;
using Prism.Services;
using NorleTro.Controls;
using NorleTro.DataAccess;
using NorleTro.Models;
using NorleTro.Helpers;
using Prism.Services.Dialogs;

namespace NorleTro.ViewModels
{
    public class DetailBillsPageViewModel : ViewModelBase
    {
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        
        private Bill _bill;
        private BillDetail _billDetail;
        private bool _visibleCausal;
        private bool _tieneCausal;
        private int _heightListEstado;
        private readonly IDialogService _PopUpService;
        private string _tipoPunto;
        private string _ganadostipoPunto;
        public DelegateCommand OnClickImage { get; set; }
        public string TipoPunto { get => _tipoPunto; set => SetProperty(ref _tipoPunto, value); }
        public string GanadosTipoPunto { get => _ganadostipoPunto; set => SetProperty(ref _ganadostipoPunto, value); }

        public DetailBillsPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            _PopUpService = PopUpService;
            _navigationService = navigationService;
            _dialogService = dialogService;
            TipoPunto = App.TipoPunto;
            // The label is built once at construction, so if TipoPunto is "Puntos" it reads
            // "Puntos Ganados".
            GanadosTipoPunto = TipoPunto + " Ganados" ;
            OnClickImage = new DelegateCommand(OpenImage);

        }

        public Bill Bill
        {
            get { return _bill; }
            set { SetProperty(ref _bill, value); }
        }
        public BillDetail BillDetail
        {
            get { return _billDetail; }
            set { SetProperty(ref _billDetail, value); }
        }
        public bool VisibleCausal
        {
            get { return _visibleCausal; }
            set { SetProperty(ref _visibleCausal, value); }
        }
        public bool TieneCausal
        {
            get { return _tieneCausal; }
            set { SetProperty(ref _tieneCausal, value); }
        }
        public int HeightListEstado
        {
            get { return _heightListEstado; }
            set { SetProperty(ref _heightListEstado, value); }
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // The cast runs before the try block, so only the load below is covered by the error
            // dialog.
            Bill = (Bill)parameters["Bill"];
            try
            {
                if (Bill != null)
                {
                    App.Instance.ShowPopupLoading(false);
                    BillDetail = await DataAccess.DataAccess.GetBillsDetailAsync(Settings.IdCuenta, Bill.IDImagen);
                    // VisibleCausal and TieneCausal are always opposites: the first is true when
                    // there is at least one cause.
                    VisibleCausal = BillDetail.CausalesEstado.Any();
                    TieneCausal = !BillDetail.CausalesEstado.Any();
                    // Each cause row takes 40 units, so 3 causes give a list height of 120.
                    HeightListEstado = BillDetail.CausalesEstado.Count * 40;
                    // The popup is hidden here on success; the catch hides it on failure.
                    App.Instance.HidePopup();
                }
            }
            catch (Exception)
            {
                App.Instance.HidePopup();
                var parameters1 = new DialogParameters();
                parameters1.Add("Message", "Ha ocurrido un error inesperado");
                parameters1.Add("Button", "Aceptar");
                parameters1.Add("SVGImage", "SVGError.svg");
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters1, CloseDialogCallback);
            }
        }

        /// <summary>
        /// The dialog result is ignored.
        /// </summary>
        void CloseDialogCallback(IDialogResult dialogResult)
        {
        }

        public async void OpenImage()
        {
            try
            {
                // If BillDetail is still null, reading URLImagen throws and the empty catch
                // swallows it, so the tap does nothing.
                var par = new NavigationParameters
                {
                    {"Image", BillDetail.URLImagen},
                    { "Title", "Detalle imagen factura" }
                };
                await _navigationService.NavigateAsync("Image_ProductBenefit", par);

            }
            catch (Exception)
            {
            }
        }
    }
}
