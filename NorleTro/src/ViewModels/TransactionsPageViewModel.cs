/*
 * Loads the current account's transactions into Transactions. For one program, it also shows an
 * informational alert once, controlled by flags kept in Application.Current.Properties. Iniciar
 * guards the request with _procesandoTransaction and is called from the constructor and from both
 * navigation callbacks, so a call made while a request is still pending does nothing. CallPopUp
 * reads LastAccountId, FirstUseApp and FirstUseAppChangeUser and, through CallPropieties, records
 * the current account and both flags before showing the alert.
 */
using System;
using System.Collections.Generic;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using NorleTro.Controls;
using NorleTro.Models.Rest;
using Xamarin.Forms;
using NorleTro.DataAccess;
using NorleTro.Models;
using NorleTro.Models.Custom;
using NorleTro.Views.PopUp;
using NorleTro.Helpers;
using Prism.Services.Dialogs;
using NorleTro.Util;

namespace NorleTro.ViewModels
{
	public class TransactionsPageViewModel : ViewModelBase
	{
        readonly IDialogService   _PopUpService;
        readonly IPageDialogService _dialogService;
		bool FirstTime;

		/// <summary>
		/// Set to true when a request starts and reset in the continuation's finally block, so only
		/// one transaction request is in flight at a time.
		/// </summary>
		private bool _procesandoTransaction = false;
		public string Title { get; set; } = "Mis Transacciones";      


        private List<AccountTransactions> _transactions;
		public List<AccountTransactions> Transactions
		{
			get
			{
				return _transactions;
			}

			set
			{
				SetProperty(ref _transactions, value);
			}
		}

        /// <summary>
        /// Copied from App.TipoPunto when the view model is built; the value is an empty string
        /// when App.TipoPunto is null.
        /// </summary>
        public string PuntosTexto { get; set; } = App.TipoPunto  ?? "";

        public TransactionsPageViewModel(IDialogService PopUpService, IPageDialogService dialogService)
		{
			_PopUpService = PopUpService;
            _dialogService = dialogService;
			Iniciar();

		}
		private void CloseDialogCallbackBackReload(IDialogResult dialogResult)
		{
		}
		/// <summary>
		/// The outer catch only sees exceptions thrown while the request is being started. Failures
		/// of the request itself surface in the continuation.
		/// </summary>
		public void Iniciar()
		{
			
			try
			{
				if (!_procesandoTransaction)
				{
					_procesandoTransaction = true;

					// The continuation runs on a thread-pool thread, so Transactions is set off
					// the UI thread; a failed request rethrows from a.Result inside the
					// continuation and is reported from there on the UI thread.
					DataAccess.DataAccess.GetTransaccionesCuenta(new GetCuentaRequest() { RegInicial = 0 , IDCuenta = Settings.IdCuenta }).ContinueWith(a =>
					{
						try
						{
							Transactions = a.Result;
						}
						catch (Exception ex)
						{
							var message = ex.GetBaseException().Message;
							Device.BeginInvokeOnMainThread(() =>
							{
								App.Instance.HidePopup();
								CallAlert.CallAlertDefault(message, null, _PopUpService);
							});
						}
						finally
						{
							// Reset even when the request failed, so a later call to Iniciar can
							// start a new request.
							_procesandoTransaction = false;
						}
					});
				}
			}
			catch (Exception ex)
			{
				App.Instance.HidePopup();
				DialogParameters parameters = new DialogParameters
					{
						{ "Message", ex.Message },
						{ "Button", "Aceptar" },
						{ "SVGImage", "SVGError.svg" }
					};

				_PopUpService.ShowDialog("PopUp_MensajeGenerico", parameters);

			}
		}

        /// <summary>
        /// Runs only when App.CurrentProgram.IdPrograma equals 61. With no LastAccountId stored,
        /// the alert shows when FirstUseApp is missing or false, and a true value is cleared to
        /// null instead. When the stored account differs from the current one, the
        /// FirstUseAppChangeUser and FirstUseApp flags decide. When the accounts match, nothing
        /// happens.
        /// </summary>
        void CallPopUp()
        {
            if (App.CurrentProgram.IdPrograma == 61)
            {
                if (!Application.Current.Properties.ContainsKey("LastAccountId"))
                {
                    if (!Application.Current.Properties.ContainsKey("FirstUseApp"))
                    {
                        CallPropieties(true, false);
                    }
                    else
                    {
                        var tf = Application.Current.Properties["FirstUseApp"];
                        if (tf.Equals(false))
                        {
                            CallPropieties(true, false);
                        }
                        else
                        {
                            Application.Current.Properties["FirstUseApp"] = null;
                        }
                    }
                }
                else
                {
                    var LastIdAccount = Application.Current.Properties["LastAccountId"];
                    var result = LastIdAccount.Equals(App.CurrentUserAccount.AccountId);
                    if (result == false)
                    {

                        if (Application.Current.Properties.ContainsKey("FirstUseAppChangeUser"))
                        {
                            var tftf = Application.Current.Properties["FirstUseAppChangeUser"];
                            if (tftf.Equals(true))
                            {
                                CallPropieties(false, true);
                            }
                            else
                            {
                                var tf = Application.Current.Properties["FirstUseApp"];
                                if (tf.Equals(true))
                                {
                                    CallPropieties(true, false);
                                }
                                else
                                {
                                    Application.Current.Properties["FirstUseApp"] = null;
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Stores the current account id and both flags before awaiting the alert, so a later
        /// CallPopUp sees the new values. For example, CallPropieties(true, false) leaves
        /// FirstUseAppChangeUser true and FirstUseApp false.
        /// </summary>
        async void CallPropieties(bool FirstUseAppChangeUser, bool FirstUseApp)
        {
            Application.Current.Properties["LastAccountId"] = App.CurrentUserAccount.AccountId;
            Application.Current.Properties["FirstUseAppChangeUser"] = FirstUseAppChangeUser;
            Application.Current.Properties["FirstUseApp"] = FirstUseApp;

            await _dialogService.DisplayAlertAsync(string.Empty, "Para mayor información ingresa a la página web https://www.programa.example/", "Aceptar");
            
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
		{
			base.OnNavigatingTo(parameters);

			Iniciar();

		}

		/// <summary>
		/// Iniciar runs again here after OnNavigatingTo; while the first request is still pending,
		/// this second call does nothing.
		/// </summary>
		public override void OnNavigatedTo(INavigationParameters parameters)
		{
			base.OnNavigatedTo(parameters);
			
			Iniciar();

            CallPopUp();
		}
    }
}
