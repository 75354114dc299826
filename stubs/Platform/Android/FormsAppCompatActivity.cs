// Stands in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity, the Android head's base
// class: the platform creates the activity and calls OnCreate, where the head loads the app.
using NorleTro.Platform;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity
    {
        protected virtual void OnCreate()
        {
        }

        /// <summary>Shows the app on the phone and sends it OnStart.</summary>
        protected void LoadApplication(Application application) => Phone.Load(application);

        internal void Create() => OnCreate();
    }
}
