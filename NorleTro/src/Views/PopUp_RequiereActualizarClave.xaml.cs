/*
 * Shows a popup that makes the signed-in user change their password. The update handler checks the
 * three entry fields and sends the change request. On success it stores the new password, reloads
 * the current program, closes the popup and reinitializes the view model that opened it. The close
 * handler closes and reinitializes the same way without changing anything. Rejections from the
 * server appear in an alert, and thrown exceptions appear in a generic message dialog.
 */
using Prism.Services.Dialogs;
using Rg.Plugins.Popup.Services;
using NorleTro.DataAccess;
using NorleTro.Helpers;
using NorleTro.Models.Enums;
using NorleTro.Models.Rest;
using NorleTro.Services;
using NorleTro.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorleTro.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PopUp_RequiereActualizarClave
	{
		/// <summary>
		/// Picks which view model is reinitialized after the popup closes; a value other than Main
		/// or Beneficios reinitializes nothing.
		/// </summary>
		private CaseEnums.InvokerPopUp_TerminosContrasenia Invoker;
		private readonly UsuarioSoapService _userSoapService = new UsuarioSoapService();
		readonly IDialogService _PopUpService;
		readonly Prism.Services.IPageDialogService _dialogService;
		public PopUp_RequiereActualizarClave(CaseEnums.InvokerPopUp_TerminosContrasenia invoker, Prism.Services.Dialogs.IDialogService PopUpService)
		{
			InitializeComponent();
			_PopUpService = PopUpService;
			Invoker = invoker;
			// Tapping the background does not dismiss the popup, so leaving always goes through a
			// handler that reinitializes the caller.
			this.CloseWhenBackgroundIsClicked = false;
		}

		private async void BtnClose(object sender, System.EventArgs e)
		{
			// The pop is not awaited, so Inicializar starts without waiting for the popup to
			// finish closing.
			PopupNavigation.PopAsync(true);
			switch (Invoker)
			{
				case CaseEnums.InvokerPopUp_TerminosContrasenia.Main:
					MainPageViewModel.Instance.Inicializar();
					break;
				case CaseEnums.InvokerPopUp_TerminosContrasenia.Beneficios:
					MainPage_HomeBeneficiosViewModel.Instance.Inicializar();
				break;
			}
		}
		private async void BtnUpdatePassword(object sender, System.EventArgs e)
		{
			try
			{
				bool validaciones = true;
				string error = string.Empty;
				// Only the first failing check is reported: empty fields win over a mismatch, and
				// the match is an exact string comparison.
				if (string.IsNullOrEmpty(EdTxtClaveActual.Text) ||
					string.IsNullOrEmpty(EdTxtClaveNueva.Text) ||
					string.IsNullOrEmpty(EdTxtClaveNuevaConfirmacion.Text))
				{
					error += "Todos los campos son obligatorios";
					validaciones = false;
				}
				else if (EdTxtClaveNueva.Text != EdTxtClaveNuevaConfirmacion.Text)
				{
					error += "Las claves no coinciden";
					validaciones = false;
				}
				if (validaciones)
				{
					App.Instance.ShowPopupLoading(false);
					ModificarClavePostReturn returnmodificarclave = 
						await DataAccess.DataAccess.ModificarClavePost
						(new ModificarClavePos
						{
							IDPrograma= (short)Constants.IdProgram,
							Usuario = Settings.UserName,
							IDTipoEquipoOrigen= (byte)Constants.EquipoOrigen,
							NewPassword = EdTxtClaveNueva.Text,
							NewPasswordVerified = EdTxtClaveNuevaConfirmacion.Text,
							Password = EdTxtClaveActual.Text
						});
					// The loading popup is hidden before the result is checked, so it is gone
					// whether the change succeeded or was rejected.
					App.Instance.HidePopup();
					if (!returnmodificarclave.CambioExitoso)
					{
						string mensaje = string.Empty;
						foreach(LstErrore ls in returnmodificarclave.lstErrores)
						{
							mensaje += ls.Mensaje + "\n";
						}
						await DisplayAlert(string.Empty, mensaje, "Aceptar");
						return;
					}
					// The stored password changes only after the server reports success.
					Settings.Password = EdTxtClaveNuevaConfirmacion.Text;
					App.CurrentProgram = await DataAccess.DataAccess.GetProgramAsync();
					PopupNavigation.PopAsync(true);
					switch (Invoker)
					{
						case CaseEnums.InvokerPopUp_TerminosContrasenia.Main:
							MainPageViewModel.Instance.Inicializar();
							break;
						case CaseEnums.InvokerPopUp_TerminosContrasenia.Beneficios:
							MainPage_HomeBeneficiosViewModel.Instance.Inicializar();
							break;
					}
				}
				else
				{
					await DisplayAlert(string.Empty, error, "Aceptar");
				}
			}
			catch (System.Exception ex)
			{
				// An exception from the request skips the HidePopup call after it, so the loading
				// popup is hidden here as well.
				App.Instance.HidePopup();
				DialogParameters keys = new DialogParameters();
				keys.Add("Message", ex.Message);
				keys.Add("Button", "Aceptar");
				keys.Add("SVGImage", "SVGError.svg");
				_PopUpService.ShowDialog("PopUp_MensajeGenerico", keys);
			}
		}
		private void EdTxtClaveNueva_TextChanged(object sender, TextChangedEventArgs e)
		{
		}
		private void EdTxtClaveNuevaConfirmacion_TextChanged(object sender, TextChangedEventArgs e)
		{
		}
	}
}
