using System;
using Xunit;

namespace NorleTro.Tests
{
    // Jobs 1-5: the app starts as the Polar head starts it and picks its first page.
    public class StartTests
    {
        [Fact]
        public void WelcomeScreenOffersTheProgramsWaysIn()
        {
            using var app = AppSession.Start();
            var screen = app.Screen.WaitFor("== popup PopUp_WebView");

            Assert.Contains("== PageSwich", screen);
            Assert.Contains("[button Iniciar sesión]", screen);
            Assert.Contains("[button Ingresar con código]", screen);
            Assert.Contains("[button Registrarme]", screen);

            // On first use the privacy policy is shown once, over the options.
            app.Screen.Do("tap Aceptar");
            app.Screen.Do("tap Iniciar sesión");
            app.Screen.WaitFor("== LoginPage");
        }
    }
}
