/*
 * Loads shared app state when the home tab's view model is built. If no user account is cached, it
 * fetches the account for the stored account id, then always fetches the current program into the
 * static App field that other view models read.
 */
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Threading.Tasks;
using v = NorleTro;
using Prism.Services.Dialogs;

namespace NorleTro.ViewModels
{
   public  class MainPage_Tabbed_HomeViewModel : BindableBase
    {
        public MainPage_Tabbed_HomeViewModel()
        {
            // A constructor cannot await, so the task is started and left running. The
            // continuation fires only on failure and writes the exception to debug output.
            Inicializar().ContinueWith(t => System.Diagnostics.Debug.WriteLine(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
        }

        public async Task Inicializar()
        {
            if (v.App.CurrentUserAccount == null)
            {
                v.App.CurrentUserAccount = await v.DataAccess.DataAccess.GetCuentaMapUserAccountAsync(v.Helpers.Settings.IdCuenta);
            }
            var cuentaII = v.Helpers.Settings.UserName;
            var claveII = v.Helpers.Settings.Password;
            var idSession = v.Helpers.Settings.SessionId; 
            var idRol = v.Helpers.Settings.IdRol;
            v.App.CurrentProgram = await v.DataAccess.DataAccess.GetProgramAsync();

            if (v.App.CurrentProgram == null)
            {
                return;
            }
        }
    }
}
