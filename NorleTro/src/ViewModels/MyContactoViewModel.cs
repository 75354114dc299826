/*
 * Shows the account's contacts and lets the user pick one, add one or edit one, passing the choice
 * to other pages through shared `App` state instead of navigation results. `Update` reloads the
 * data. It fetches the server contact list into `resultContacto`, then rebuilds `ListContacto`
 * from it through `LlenarListaContactos`. A tap first runs `OnItemTapped`, which copies the
 * contact onto the current user and shows the continue button, and `ContinuarContacto` then goes
 * back. `ActualizarContacto` matches the tapped item against `resultContacto.Data`, so `Update`
 * must have finished before an edit is started. Failures hide the loading popup and show the
 * generic message dialog with the exception text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using NorleTro.DataAccess;
using NorleTro.Models;
using NorleTro.Services;
using Xamarin.Forms;

namespace NorleTro.ViewModels
{
    public class MyContactoViewModel : BindableBase
    {
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly IDialogService _PopUpService;

        private List<ContactObj> _listContacto;
        private ContactObj _contactoSelected;
        private bool _isVisibleBtnContinuar;
        /// <summary>
        /// Server response for the account's contacts. `LlenarListaContactos` and
        /// `ActualizarContacto` both read its `Data`, so it must be loaded before either runs.
        /// </summary>
        public ResultContactos resultContacto { get; private set; }

        public List<ContactObj> ListContacto
        {
            get => _listContacto;
            set
            {
                SetProperty(ref _listContacto, value, "ListContacto");
            }
        }

        public ContactObj ContactoSelected
        {
            get => _contactoSelected;
            set
            {
                SetProperty(ref _contactoSelected, value, "ContactoSelected");
            }
        }

        public bool IsVisibleBtnContinuar
        {
            get => _isVisibleBtnContinuar;
            set
            {
                SetProperty(ref _isVisibleBtnContinuar, value, "IsVisibleBtnContinuar");
            }
        }
        public DelegateCommand SelectedContacto { get; set; }
        public DelegateCommand CreateContactoCommand { get; set; }
        public DelegateCommand ContinueSelectContacto { get; set; }

        public MyContactoViewModel(INavigationService navigationService, IPageDialogService dialogService, IDialogService PopUpService)
        {
            _PopUpService = PopUpService;
            _navigationService = navigationService;
            _dialogService = dialogService;
            // The continue button stays hidden until `OnItemTapped` records a selection.
            IsVisibleBtnContinuar = false;
            SelectedContacto = new DelegateCommand(ItemSelect);
            CreateContactoCommand = new DelegateCommand(CrearContacto);
            ContinueSelectContacto = new DelegateCommand(ContinuarContacto);
            // Starts the load from the constructor without waiting for it, so the view model is
            // returned before `resultContacto` is set.
            ListarDatosContacto();

        }
        private void ListarDatosContacto()
        {
            try
            {

                // Only fetches when nothing is loaded yet, so it does not overwrite data that
                // `Update` already fetched.
                if (resultContacto == null)
                {
                    // The continuation runs once the request completes and stores the result
                    // there. It also hides the loading popup from that continuation rather than
                    // from this method.
                    DataAccess.DataAccess.GetListarContactoAsync(App.CurrentUserAccount.AccountId).ContinueWith(a =>
                    {
                        resultContacto = a.Result;
                        App.Instance.HidePopup();
                    });
                }

            }
            catch (Exception ex)
            {
                App.Instance.HidePopup();
                var dialogParams = new DialogParameters
                    {
                        { "Message", ex.Message},
                        { "Button", "Aceptar"},
                        { "SVGImage", "SVGError.svg"}
                    };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams);

            }

        }
        private async void ItemSelect()
        {
            var itemSelected = SelectedContacto;
        }

        /// <summary>
        /// Records a `select_content` analytics event tagged `agregar_contactos` with the current
        /// account ID, then opens the `AgregarContacto` page.
        /// </summary>
        private async void CrearContacto()
        {
            GasCall.Track_Event(
             "select_content",
             new Dictionary<string, string>
             {
                    { "kParameterContentType", "Mis Contactos" },
                    { "ParameterTarget", "mis_contactos"},
                    { "ParameterLocation", "general"},
                    { "ParameterType", "btn"},
                    { "ParameterText", "agregar_contactos"},
                    { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString()},
             }
            );

            await _navigationService.NavigateAsync("AgregarContacto");
        }

        /// <summary>
        /// Makes the tapped contact the current one. Its email, phone and area code are also
        /// written onto the current user, and those shared objects are what `ContinuarContacto`
        /// leaves behind when it returns.
        /// </summary>
        public async void OnItemTapped(ContactObj LastTappedItem)
        {
            App.CurrentIDContacto = LastTappedItem;
            App.CurrentUserAccount.User.Email = LastTappedItem.Correo;
            App.CurrentUserAccount.User.Cellphone = LastTappedItem.Telefono1;
            App.CurrentUserAccount.User.CodigoArea = LastTappedItem.CodigoArea;
            IsVisibleBtnContinuar = true;
        }

        /// <summary>
        /// Goes back without navigation parameters, so the selection travels only through
        /// `App.CurrentIDContacto` and `App.CurrentUserAccount.User`.
        /// </summary>
        private void ContinuarContacto()
        {
            _navigationService.GoBackAsync();
        }
        /// <summary>
        /// Full reload. Any exception is caught, hides the loading popup and shows the generic
        /// dialog with the exception message.
        /// </summary>
        public async void Update()
        {
            try
            {
                App.Instance.ShowPopupLoading(false);
                // `resultContacto` must be assigned before `LlenarListaContactos` runs, because
                // that method sizes and fills the list from `resultContacto.Data`.
                resultContacto = await DataAccess.DataAccess.GetListarContactoAsync(App.CurrentUserAccount.AccountId);
                var b = await DataAccess.DataAccess.GetContactoUser(App.CurrentUserAccount.AccountId);
                ListContacto = LlenarListaContactos(b);
                // When no contacts remain, the shared current contact is cleared so no other page
                // keeps a stale selection.
                if (ListContacto.Count() == 0)
                {
                    App.CurrentIDContacto = null;
                }

                App.Instance.HidePopup();


            }
            catch (Exception ex)
            {
                App.Instance.HidePopup();
                var dialogParams = new DialogParameters
                    {
                        { "Message", ex.Message},
                        { "Button", "Aceptar"},
                        { "SVGImage", "SVGError.svg"}
                    };
                _PopUpService.ShowDialog("PopUp_MensajeGenerico", dialogParams, CloseDialogCallback);

            }

        }

        /// <summary>
        /// Returns the same list instance it receives, resized to `resultContacto.Data.Count` and
        /// filled with new objects built from `Data`, so its old contents do not appear in the
        /// result. Example: with 3 server contacts and 1 loaded item, two empty slots are added and
        /// all three are then replaced. With 1 server contact and 4 items, three are removed first.
        /// With 0 server contacts, `RemoveRange` empties the list, so the result is empty.
        /// </summary>
        public List<ContactObj> LlenarListaContactos(List<ContactObj> Lista)
        {
            var NumeroContactos = resultContacto.Data.Count();
            var NumeroContactoscargados = Lista.Count();

            if (NumeroContactos > NumeroContactoscargados)
            {
                // Each padded slot gets its own empty object, which the next loop replaces.
                for (int i = NumeroContactoscargados; i < NumeroContactos; i++)
                {
                    Lista.Add(new ContactObj());
                    Lista[i].Correo = null;
                    Lista[i].Telefono1 = null;
                    Lista[i].CodigoArea = null;
                    Lista[i].IDDato = null;
                }
            }

            // Trims extra items so that index `i` in the loop below lines up with `Data[i]`.
            if (Lista.Count > NumeroContactos)
            {
                Lista.RemoveRange(NumeroContactos, Lista.Count - NumeroContactos);
            }

            if (NumeroContactos > 0)
            {
                for (int i = 0; i < NumeroContactos; i++)
                {

                    // The existing element is discarded. A fresh object is built from the server
                    // entry and stored back at the same index.
                    var objContac = Lista[i];
                    objContac = new ContactObj();
                    objContac.Correo = resultContacto.Data[i].Correo;
                    objContac.CodigoArea = resultContacto.Data[i].Indicativo;
                    objContac.Telefono1 = resultContacto.Data[i].Celular;
                    // `IDDato` keeps the server ID as a string, which `ActualizarContacto` later
                    // matches against `Data`. `IDContacto` gets the parsed integer.
                    objContac.IDDato = resultContacto.Data[i].IDContacto;
                    objContac.Activo = resultContacto.Data[i].Activo;
                    objContac.Principal = resultContacto.Data[i].Principal;
                    // `int.Parse` throws if the server ID is not numeric. Under `Update`, that
                    // lands in its catch and shows the error dialog.
                    objContac.IDContacto = int.Parse(resultContacto.Data[i].IDContacto);
                    objContac.Background = "Gainsboro";
                    objContac.Enabled = true;
                    Lista[i] = objContac;
                }

                // Drops contacts that lack an email, a phone or an ID, so the returned count can
                // be smaller than `Data.Count`.
                Lista.RemoveAll(x => x.Correo == null);
                Lista.RemoveAll(x => x.Telefono1 == null);
                Lista.RemoveAll(x => x.IDDato == null);
                App.Instance.HidePopup();

            }
            else
            {
                // With no server contacts, the list is already empty after the trim above, so
                // these removals and the console message leave it empty.
                Lista.RemoveAll(x => x.Correo == null);
                Lista.RemoveAll(x => x.Telefono1 == null);
                Lista.RemoveAll(x => x.IDDato == null);
                Console.WriteLine("Significa que no tiene contactos activos");
            }

            return Lista;
        }

        /// <summary>
        /// Prepares an edit of the tapped contact. It logs an `editar_contactos` analytics event,
        /// then fills `App.CurrentEditContacto` from the tapped item plus the current account and
        /// program. The same values are mirrored into `App.CurrentIDContacto` before
        /// `EditarContacto` opens.
        /// </summary>
        public async Task ActualizarContacto(ContactObj LastTappedItem)
        {
            GasCall.Track_Event(
                "select_content",
                new Dictionary<string, string>
                {
                    { "kParameterContentType", "Mis Contactos" },
                    { "ParameterTarget", "mis_contactos"},
                    { "ParameterLocation", "general"},
                    { "ParameterType", "btn"},
                    { "ParameterText", "editar_contactos"},

                    { "kParameterAccount", App.CurrentAccount.IDCuenta.ToString()},
                }
            );

            App.Instance.ShowPopupLoading(false);
            // Finds the server entry the item was built from, matching its `IDContacto` string to
            // the item's `IDDato`. `Activo` and `Principal` are read from that entry.
            var objContacto = resultContacto.Data.Where(x => x.IDContacto == LastTappedItem.IDDato);
            App.CurrentEditContacto = new EditContacto();
            App.CurrentEditContacto.IDContacto = LastTappedItem.IDContacto.ToString();
            App.CurrentEditContacto.IDCuenta = App.CurrentAccount.IDCuenta;
            App.CurrentEditContacto.IdPrograma = App.CurrentAccount.IDPrograma;
            App.CurrentEditContacto.Correo = LastTappedItem.Correo;
            App.CurrentEditContacto.Indicativo = LastTappedItem.CodigoArea;
            App.CurrentEditContacto.Celular = LastTappedItem.Telefono1;
            App.CurrentEditContacto.Activo = objContacto.FirstOrDefault().Activo;
            App.CurrentEditContacto.Principal = objContacto.FirstOrDefault().Principal;
            App.CurrentIDContacto = new ContactObj();
            App.CurrentIDContacto.Correo = App.CurrentEditContacto.Correo;
            App.CurrentIDContacto.Telefono1 = App.CurrentEditContacto.Celular;
            App.CurrentIDContacto.CodigoArea = App.CurrentEditContacto.Indicativo;
            App.CurrentIDContacto.Principal = App.CurrentEditContacto.Principal;
            App.CurrentIDContacto.Activo = App.CurrentEditContacto.Activo;
            App.CurrentIDContacto.IDDato = App.CurrentEditContacto.IDContacto;
            // The tapped item is also passed to the edit page under the key `ObjetoContacto`.
            var parameters = new NavigationParameters
            {
                { "ObjetoContacto", LastTappedItem }
            };
            await _navigationService.NavigateAsync("EditarContacto", parameters);
            // The loading popup shown above is hidden only after navigation to the edit page has
            // completed.
            App.Instance.HidePopup();
        }
        private void CloseDialogCallback(IDialogResult dialogResult)
        {

        }
    }
}
