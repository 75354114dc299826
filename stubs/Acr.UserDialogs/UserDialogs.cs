// Stand-in for Acr.UserDialogs.UserDialogs: the action sheet goes through the current page's
// DisplayActionSheet (the phone's stand-in shows it and takes the answer), then the chosen
// option's action runs, or the cancel action when the sheet is cancelled.
using System.Linq;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        public async void ActionSheet(ActionSheetConfig config)
        {
            var chosen = await CurrentPage().DisplayActionSheet(config.Title, config.CancelText, null, config.Options.Select(o => o.Text).ToArray());
            var action = config.Options.FirstOrDefault(o => o.Text == chosen).Action ?? config.CancelAction;
            action?.Invoke();
        }

        /// <summary>
        /// The page on top: the last modal page of the main page, else the page shown inside a
        /// navigation, tabbed or flyout (master-detail) page, followed down.
        /// </summary>
        private static Page CurrentPage()
        {
            var main = Application.Current.MainPage;
            var page = main.Navigation.ModalStack.LastOrDefault() ?? main;
            while (true)
            {
                var inner = page is NavigationPage navigation ? navigation.CurrentPage
                    : page is TabbedPage tabbed ? tabbed.CurrentPage
                    : (page as FlyoutPage)?.Detail;
                if (inner == null)
                {
                    return page;
                }
                page = inner;
            }
        }
    }
}
