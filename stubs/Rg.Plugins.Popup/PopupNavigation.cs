// Stand-in for Rg.Plugins.Popup's navigation: the popup stack (PopupNavigation, IPopupNavigation,
// PopupNavigationEventArgs) and the PopPopupAsync extension. What is pushed stays on top until it
// is popped or removed; popping an empty stack fails.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Events;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Events
{
    public class PopupNavigationEventArgs : EventArgs
    {
        public PopupNavigationEventArgs(PopupPage page, bool isAnimated)
        {
            Page = page;
            IsAnimated = isAnimated;
        }

        public PopupPage Page { get; }

        public bool IsAnimated { get; }
    }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        event EventHandler<PopupNavigationEventArgs> Pushing;
        event EventHandler<PopupNavigationEventArgs> Pushed;
        event EventHandler<PopupNavigationEventArgs> Popping;
        event EventHandler<PopupNavigationEventArgs> Popped;

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);

        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupStackNavigation();

        public static Task PushAsync(PopupPage page, bool animate = true)
        {
            return Instance.PushAsync(page, animate);
        }

        public static Task PopAsync(bool animate = true)
        {
            return Instance.PopAsync(animate);
        }
    }

    class PopupStackNavigation : IPopupNavigation
    {
        readonly List<PopupPage> _pages = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack => _pages.AsReadOnly();

        public event EventHandler<PopupNavigationEventArgs> Pushing;
        public event EventHandler<PopupNavigationEventArgs> Pushed;
        public event EventHandler<PopupNavigationEventArgs> Popping;
        public event EventHandler<PopupNavigationEventArgs> Popped;

        /// <summary>
        /// The page joins the application (its resources resolve) and its Navigation reaches the
        /// navigation of the page shown underneath.
        /// </summary>
        public async Task PushAsync(PopupPage page, bool animate = true)
        {
            // The animate flag only travels in the event args in this stub: nothing is animated on
            // push or pop, and SendAppearing and SendDisappearing are called at once.
            // Rg.Plugins.Popup instead plays the page's Animation when the flag is true.
            var args = new PopupNavigationEventArgs(page, animate);
            Pushing?.Invoke(this, args);
            page.Parent = Application.Current;
            var navigation = ShownNavigation();
            if (navigation != null)
            {
                page.NavigationProxy.Inner = navigation;
            }
            _pages.Add(page);
            page.SendAppearing();
            Pushed?.Invoke(this, args);
        }

        public async Task PopAsync(bool animate = true)
        {
            if (_pages.Count == 0)
            {
                throw new IndexOutOfRangeException("No Page in PopupStack");
            }
            await RemovePageAsync(_pages[_pages.Count - 1], animate);
        }

        public async Task PopAllAsync(bool animate = true)
        {
            if (_pages.Count == 0)
            {
                throw new IndexOutOfRangeException("No Page in PopupStack");
            }
            while (_pages.Count > 0)
            {
                await RemovePageAsync(_pages[_pages.Count - 1], animate);
            }
        }

        public async Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (!_pages.Contains(page))
            {
                throw new InvalidOperationException("The page is not in PopupStack");
            }
            var args = new PopupNavigationEventArgs(page, animate);
            Popping?.Invoke(this, args);
            _pages.Remove(page);
            page.SendDisappearing();
            Popped?.Invoke(this, args);
        }

        static INavigation ShownNavigation()
        {
            Page page = Application.Current?.MainPage;
            if (page == null)
            {
                return null;
            }
            var modals = page.Navigation.ModalStack;
            if (modals.Count > 0)
            {
                page = modals[modals.Count - 1];
            }
            while (true)
            {
                Page inner = page is FlyoutPage flyout ? flyout.Detail : (page as IPageContainer<Page>)?.CurrentPage;
                if (inner == null)
                {
                    return page.Navigation;
                }
                page = inner;
            }
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PopPopupAsync(this INavigation sender, bool animate = true)
        {
            return PopupNavigation.Instance.PopAsync(animate);
        }
    }
}
