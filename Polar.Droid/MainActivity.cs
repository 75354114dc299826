// The Android head of program 58 (Polar) on the phone stand-in (stubs/Platform): it gives the app
// its parameters, points the marketing API at the backend setting and loads the app.
using NorleTro;
using NorleTro.Helpers;
using NorleTro.Platform;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Polar.Droid
{
    public class MainActivity : FormsAppCompatActivity
    {
        public static void Main(string[] args) => Phone.Run<MainActivity>(args);

        protected override void OnCreate()
        {
            base.OnCreate();
            DependencyService.Register<IAppParameters, AppParameters>();
            Constants.ApiSalesManago = NorleTro.DataAccess.DataAccess.ApiUrlValeFielBase + "salesmanago/";
            LoadApplication(new App());
        }
    }

    public class AppParameters : IAppParameters
    {
        public int GetIdProgram() => 58;

        public string GetAppName() => "Polar";

        public string GetAppVersion() => "1.0.0";

        public string GetOneSignalKey() => "00000058-0000-4000-8000-000000000058";
    }
}
