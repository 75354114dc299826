// Stand-in for Rg.Plugins.Popup's PopupPage: a ContentPage that PopupNavigation shows above the
// app's pages. The platform stand-in clicks its background through SendBackgroundClick.
using System.Threading.Tasks;
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public bool CloseWhenBackgroundIsClicked
        {
            get { return (bool)GetValue(CloseWhenBackgroundIsClickedProperty); }
            set { SetValue(CloseWhenBackgroundIsClickedProperty, value); }
        }

        public IPopupAnimation Animation { get; set; }

        /// <summary>
        /// A click on the background: the page leaves the popup stack when it closes on such a
        /// click and OnBackgroundClicked agrees.
        /// </summary>
        public Task SendBackgroundClick()
        {
            if (OnBackgroundClicked() && CloseWhenBackgroundIsClicked)
            {
                return PopupNavigation.Instance.RemovePageAsync(this);
            }
            return Task.CompletedTask;
        }

        protected virtual bool OnBackgroundClicked()
        {
            return true;
        }
    }
}
