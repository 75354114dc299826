using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace NorleTro.Tests
{
    public class CatalogExplore : IDisposable
    {
        AppSession app;

        public void Dispose() => app?.Dispose();

        string Nav(string page, Prism.Navigation.NavigationParameters p = null)
        {
            var r = app.Screen.Invoke(() =>
            {
                var navigation = (Prism.Navigation.INavigationService)typeof(Prism.PrismApplicationBase)
                    .GetProperty("NavigationService", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(app.Screen.App);
                return navigation.NavigateAsync(page, p);
            }).Result;
            return r.Exception?.ToString();
        }

        [Fact]
        public void Explore()
        {
            var log = new System.Text.StringBuilder();
            var err = new StringWriter(); Console.SetError(err); var outw = new StringWriter(); Console.SetOut(outw);
            app = AppSession.Start(signedInAs: "ana");
            app.Screen.WaitIdle();
            System.Threading.Thread.Sleep(3000);
            log.AppendLine(app.Screen.Text);
            foreach (var cmd in File.ReadAllLines("/tmp/catx/cmds.txt"))
            {
                try
                {
                    if (cmd == "probe") { log.AppendLine("MAIN: " + app.Screen.Invoke(() => Xamarin.Forms.Application.Current.MainPage.GetType().FullName)); }
                    else if (cmd == "redimir") { log.AppendLine("nav: " + Nav("RedimirTusPuntos")); }
                    else if (cmd == "prep") { app.Screen.Invoke(async () => { App.CurrentProgram = await DataAccess.DataAccess.GetProgramAsync(); App.CurrentUserAccount = await DataAccess.DataAccess.GetCuentaMapUserAccountAsync(1001); App.CurrentConfigPayment = await DataAccess.DataAccess.GetConfiguracionImpuestos(); }); System.Threading.Thread.Sleep(1500); }
                    else if (cmd.StartsWith("nav ")) { log.AppendLine("nav: " + Nav(cmd.Substring(4))); }
                    else if (cmd.StartsWith("sleep")) { System.Threading.Thread.Sleep(2000); }
                    else { log.AppendLine("> " + cmd); log.AppendLine(app.Screen.Do(cmd)); }
                    app.Screen.WaitIdle();
                    System.Threading.Thread.Sleep(500);
                    if (!cmd.StartsWith("type") && !cmd.StartsWith("tap") && !cmd.StartsWith("pick") && !cmd.StartsWith("answer")) { log.AppendLine("-- after " + cmd); log.AppendLine(app.Screen.Text); }
                }
                catch (Exception e) { log.AppendLine("! " + e.Message); }
            }
            File.WriteAllText("/tmp/catx/out.txt", log.ToString());
            File.WriteAllText("/tmp/catx/err.txt", err.ToString() + "\n=== OUT\n" + outw.ToString());
        }
    }
}
