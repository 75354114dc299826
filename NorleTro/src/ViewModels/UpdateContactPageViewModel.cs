/*
 * Lets the member correct the e-mail and mobile shown, prefilled from App.CurrentAccount, and
 * saves them by sending the whole profile back as LeerInfoUserData returns it, with only those two
 * fields taken from the page. Save checks the input, shows the loading popup, posts the profile
 * and, only if the server reports no errors, refreshes Settings.Email, App.CurrentProgram and
 * App.CurrentUserAccount before leaving. OnNavigatedTo sets the _home flag, which decides whether
 * Save resets navigation to home or goes back one page. Server errors are shown joined by new
 * lines; an exception hides the popup and shows App.AppErrorMessage.
 */
using System;
using System.Linq;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services.Dialogs;
using NorleTro.Helpers;
using NorleTro.Models;
using NorleTro.Util;

namespace NorleTro.ViewModels
{
    /// <summary>
    /// Contact data (e-mail and mobile) the program asks the member to confirm after signing in
    /// (RequiereActualizarInfoPersona). Saves through UpdateUserIndo; with "Home" it then opens home,
    /// otherwise it goes back.
    /// </summary>
    public class UpdateContactPageViewModel : BindableBase, INavigationAware
    {
        private readonly INavigationService _navigationService;
        private readonly IDialogService _PopUpService;
        /// <summary>
        /// False unless the page was opened with "Home" set to true.
        /// </summary>
        private bool _home;
        private string _email;
        private string _celular;

        public UpdateContactPageViewModel(INavigationService navigationService, IDialogService PopUpService)
        {
            _navigationService = navigationService;
            _PopUpService = PopUpService;
            SaveCommand = new DelegateCommand(Save);

            // With no current account both fields start null, so Save refuses until the member
            // fills them.
            Email = App.CurrentAccount?.Email;
            Celular = App.CurrentAccount?.TelefonoCelular;
        }

        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value);
        }

        public string Celular
        {
            get => _celular;
            set => SetProperty(ref _celular, value);
        }

        public DelegateCommand SaveCommand { get; }

        /// <summary>
        /// async void: nothing escapes to the command, because every await is inside the try below.
        /// </summary>
        private async void Save()
        {
            // Whitespace alone counts as empty.
            if (string.IsNullOrWhiteSpace(Email) || string.IsNullOrWhiteSpace(Celular))
            {
                CallAlert.CallAlertDefault("Todos los campos son obligatorios", null, _PopUpService);
                return;
            }
            // Only the e-mail format is checked; the mobile just has to be non-blank.
            if (!Tools.ValidateEmail(Email.Trim()))
            {
                CallAlert.CallAlertDefault("Por favor ingrese un email valido. ", null, _PopUpService);
                return;
            }
            try
            {
                App.Instance.ShowPopupLoading();
                // The rest of the member's data goes back as the server holds it.
                var user = (await DataAccess.DataAccess.LeerInfoUserData()).Data;
                var result = await DataAccess.DataAccess.UpdateUserIndo(new EditUser
                {
                    Usuario = Settings.UserName,
                    Password = Settings.Password,
                    IDPersona = Settings.IdPersonaAutenticada,
                    IDCuenta = Settings.IdCuenta,
                    Nombres = user.Nombres,
                    Apellidos = user.Apellidos,
                    IDTipoIdentificacion = user.IDTipoIdentificacion,
                    NumeroIdentificacion = user.NumeroIdentificacion,
                    Indicativo = App.CurrentAccount?.CodigoArea,
                    IDOcupacion = user.IDOcupacion,
                    IDEstadoCivil = user.IDEstadoCivil,
                    IDPaisExpedicionIdentificacion = user.IDPaisExpedicionIdentificacion,
                    IDGenero = user.IDGenero,
                    FechaNacimiento = user.FechaNacimiento,
                    PersonaDataAdicional = user.PersonaDataAdicional,
                    Email = Email.Trim(),
                    TelefonoMovil = Celular.Trim(),
                    IDPrograma = Constants.IdProgram,
                    IDTipoEquipoOrigen = Constants.EquipoOrigen
                });
                // Hidden before either outcome, so an error alert never sits under the loading
                // popup.
                App.Instance.HidePopup();
                // A null or empty Errores list counts as success; two errors give a two-line
                // alert.
                if (result.Errores != null && result.Errores.Count > 0)
                {
                    CallAlert.CallAlertDefault(string.Join(Environment.NewLine, result.Errores.Select(e => e.Mensaje)), null, _PopUpService);
                    return;
                }
                // Set only after the server accepted the change, and stored trimmed like the value
                // sent.
                Settings.Email = Email.Trim();
                // If either reload throws, the catch shows the generic error even though the
                // update was already saved.
                App.CurrentProgram = await DataAccess.DataAccess.GetProgramAsync();
                App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(Settings.IdCuenta);
                if (_home)
                {
                    App.Instance.ClearNavigationToHome();
                }
                else
                {
                    await _navigationService.GoBackAsync();
                }
            }
            catch (Exception)
            {
                App.Instance.HidePopup();
                CallAlert.CallAlertDefault(App.AppErrorMessage, null, _PopUpService);
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // A missing key gives false; a present key must hold a bool, or the cast throws.
            _home = parameters.ContainsKey("Home") && (bool)parameters["Home"];
        }
    }
}
