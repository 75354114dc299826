// The Android head of program 71 (Dratafen) on the phone stand-in (stubs/Platform): it gives the app
// its parameters, points the marketing API at the backend setting and loads the app.
using NorleTro;
using NorleTro.Helpers;
using NorleTro.Platform;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Dratafen.Droid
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
        public int GetIdProgram() => 71;

        public string GetAppName() => "Dratafen";

        public string GetAppVersion() => "0.9.0";

        public string GetOneSignalKey() => "00000071-0000-4000-8000-000000000071";
    }
}
