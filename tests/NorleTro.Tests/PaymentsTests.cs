using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace NorleTro.Tests
{
    public class PaymentsTests : IDisposable
    {
        AppSession app;
        public void Dispose() => app?.Dispose();

        void Dump(string name) => System.IO.File.WriteAllText("/tmp/pay/" + name + ".txt", app.Screen.Text + "\n----\n" + string.Join("\n", app.Screen.Log));

        void Open(string page)
        {
            app = AppSession.Start("ana");
            app.Screen.WaitIdle();
            app.Screen.Invoke(async () =>
            {
                NorleTro.App.CurrentUserAccount = await NorleTro.DataAccess.DataAccess.GetCuentaMapUserAccountAsync(1001);
            }).Wait();
            var r = app.Screen.Invoke(() =>
            {
                var navigation = (Prism.Navigation.INavigationService)typeof(Prism.PrismApplicationBase)
                    .GetProperty("NavigationService", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(app.Screen.App);
                return navigation.NavigateAsync(page, new Prism.Navigation.NavigationParameters { { "TitleMenu", "T" } });
            }).Result;
            if (r.Exception != null) throw r.Exception;
            app.Screen.WaitFor("== " + page); app.Screen.WaitIdle(); if (app.Screen.Text.Contains("PopUp_WebView")) app.Screen.Do("tap Aceptar");
            app.Screen.WaitIdle();
        }

        [Fact]
        public void Scratch()
        {
            Open("ContactPage");
            try {
            app.Screen.Do("tap Enviar");
            Dump("c1");
            app.Screen.Do("tap Aceptar");
            app.Screen.Do("type Mensaje Quiero saber cuándo llega mi pedido");
            app.Screen.Do("tap Enviar");
            app.Screen.WaitIdle();
            Dump("c2");
            app.Screen.Do("tap Aceptar");
            app.Screen.Invoke(() => Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new NorleTro.Views.MasPage())).Wait();
            System.Threading.Thread.Sleep(500);
            app.Screen.WaitIdle();
            Dump("m1");
            app.Screen.Do("pick 2 1");
            app.Screen.WaitIdle();
            Dump("m2");
            app.Screen.Do("pick 2 2");
            app.Screen.WaitIdle();
            Dump("m3");
            app.Screen.Do("back");
            app.Screen.Do("pick 2 3");
            app.Screen.WaitIdle();
            Dump("m4");
            app.Screen.Do("pick 2 4");
            app.Screen.WaitIdle();
            Dump("m5");
            } finally {
            Dump("m9"); }
        }
    }
}
