// Stands in for Prism: navigation by registered page name, with parameters and callbacks, which
// the device's back through a NavigationPage gives too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Common;
using Prism.Unity.Forms;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public interface INavigationService
    {
        Task<INavigationResult> NavigateAsync(string name);

        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters);

        Task<INavigationResult> GoBackAsync();

        Task<INavigationResult> GoBackAsync(INavigationParameters parameters);
    }

    public static class INavigationServiceExtensions
    {
        public static Task<INavigationResult> NavigateAsync(this INavigationService navigationService, string name, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            return ((PageNavigationService)navigationService).Navigate(name, parameters, useModalNavigation, animated);
        }

        public static Task<INavigationResult> NavigateAsync(this INavigationService navigationService, Uri uri, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            return navigationService.NavigateAsync(uri.OriginalString, parameters, useModalNavigation, animated);
        }

        public static Task<INavigationResult> GoBackToRootAsync(this INavigationService navigationService, INavigationParameters parameters = null)
        {
            return ((PageNavigationService)navigationService).GoBack(parameters, true);
        }
    }

    public interface INavigationResult
    {
        bool Success { get; }

        Exception Exception { get; }
    }

    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);

        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware
    {
    }

    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        object this[string key] { get; }

        bool ContainsKey(string key);

        bool TryGetValue<T>(string key, out T value);
    }

    public class NavigationParameters : ParametersBase, INavigationParameters
    {
    }

    internal sealed class NavigationResult : INavigationResult
    {
        public NavigationResult(Exception exception = null)
        {
            Exception = exception;
        }

        public bool Success => Exception == null;

        public Exception Exception { get; }
    }

    /// <summary>
    /// Navigation of the page (or view) that owns the view model. It pushes on the nearest
    /// NavigationPage above that page, or, when there is none (a popup, a dialog), on the
    /// application's main page. OnNavigatedFrom goes to the view models of the page left,
    /// OnNavigatedTo to those of the page shown (down through NavigationPage.CurrentPage,
    /// TabbedPage.CurrentPage and MasterDetailPage.Detail).
    /// </summary>
    internal sealed class PageNavigationService : INavigationService
    {
        // Set while GoBack pops, so that OnPopped does not tell the view models a second time.
        static bool goingBack;
        readonly ContainerRegistry _registry;
        readonly BindableObject _owner;

        internal PageNavigationService(ContainerRegistry registry, BindableObject owner)
        {
            _registry = registry;
            _owner = owner;
        }

        public Task<INavigationResult> NavigateAsync(string name)
        {
            return Navigate(name, null, null, true);
        }

        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters)
        {
            return Navigate(name, parameters, null, true);
        }

        public Task<INavigationResult> GoBackAsync()
        {
            return GoBack(null, false);
        }

        public Task<INavigationResult> GoBackAsync(INavigationParameters parameters)
        {
            return GoBack(parameters, false);
        }

        /// <summary>
        /// "X" pushes page X (modally when asked); "NavigationPage/X" from a MasterDetailPage
        /// replaces its Detail with a new NavigationPage(X). Failures are reported, not thrown.
        /// </summary>
        internal async Task<INavigationResult> Navigate(string path, INavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            try
            {
                parameters = parameters ?? new NavigationParameters();
                string[] segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
                Page owner = PageUtilities.PageOf(_owner);
                if (segments.Length == 2 && segments[0] == nameof(NavigationPage) && PageUtilities.Ancestor<FlyoutPage>(owner) is FlyoutPage master)
                {
                    var page = _registry.Create<Page>(_registry.Pages, segments[1]);
                    var left = PageUtilities.Aware(master.Detail);
                    master.Detail = new NavigationPage(page);
                    master.IsPresented = false;
                    Notify(left, PageUtilities.Aware(page), parameters);
                }
                else if (segments.Length == 1)
                {
                    var page = _registry.Create<Page>(_registry.Pages, segments[0]);
                    Page host = (Page)PageUtilities.Ancestor<NavigationPage>(owner) ?? Application.Current.MainPage;
                    var left = PageUtilities.Aware(host);
                    if (useModalNavigation == true)
                    {
                        await host.Navigation.PushModalAsync(page, animated);
                    }
                    else
                    {
                        await host.Navigation.PushAsync(page, animated);
                    }
                    Notify(left, PageUtilities.Aware(page), parameters);
                }
                else
                {
                    throw new NotSupportedException($"Navigation path '{path}' is not supported.");
                }
                return new NavigationResult();
            }
            catch (Exception ex)
            {
                return new NavigationResult(ex);
            }
        }

        /// <summary>
        /// Pops the owner's NavigationPage (to its root if asked); a modal page that is the root
        /// of its navigation is popped from the modal stack.
        /// </summary>
        internal async Task<INavigationResult> GoBack(INavigationParameters parameters, bool toRoot)
        {
            try
            {
                parameters = parameters ?? new NavigationParameters();
                Page owner = PageUtilities.PageOf(_owner);
                NavigationPage navigation = PageUtilities.Ancestor<NavigationPage>(owner);
                Page root = (Page)navigation ?? owner;
                INavigation application = Application.Current.MainPage.Navigation;
                bool modal = root != null && application.ModalStack.Contains(root);
                if (navigation == null && !modal)
                {
                    navigation = Application.Current.MainPage as NavigationPage;
                }
                List<INavigatedAware> left;
                if (navigation != null && navigation.Navigation.NavigationStack.Count > 1)
                {
                    left = PageUtilities.Aware(navigation.CurrentPage);
                    goingBack = true;
                    try
                    {
                        if (toRoot)
                        {
                            await navigation.PopToRootAsync();
                        }
                        else
                        {
                            await navigation.PopAsync();
                        }
                    }
                    finally
                    {
                        goingBack = false;
                    }
                }
                else if (modal)
                {
                    left = PageUtilities.Aware(application.ModalStack.Last());
                    await application.PopModalAsync();
                }
                else
                {
                    throw new InvalidOperationException("There is no page to go back to.");
                }
                Notify(left, PageUtilities.Aware(PageUtilities.CurrentPage()), parameters);
                return new NavigationResult();
            }
            catch (Exception ex)
            {
                return new NavigationResult(ex);
            }
        }

        /// <summary>
        /// A NavigationPage popped a page that GoBack did not (the device's back): the popped
        /// page's view models get OnNavigatedFrom and the shown page's OnNavigatedTo, as after GoBack.
        /// </summary>
        internal static void OnPopped(object sender, NavigationEventArgs e)
        {
            if (!goingBack)
            {
                Notify(PageUtilities.Aware(e.Page), PageUtilities.Aware(PageUtilities.CurrentPage()), new NavigationParameters());
            }
        }

        static void Notify(List<INavigatedAware> left, List<INavigatedAware> shown, INavigationParameters parameters)
        {
            left.ForEach(aware => aware.OnNavigatedFrom(parameters));
            shown.ForEach(aware => aware.OnNavigatedTo(parameters));
        }
    }

    internal static class PageUtilities
    {
        /// <summary>
        /// The page holding the element (the element itself if it is a page).
        /// </summary>
        internal static Page PageOf(BindableObject bindable)
        {
            return Ancestor<Page>(bindable as Element);
        }

        internal static T Ancestor<T>(Element element) where T : Element
        {
            for (; element != null; element = element.Parent)
            {
                if (element is T found)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The page on screen: the top of the modal stack, else the main page, followed down
        /// through NavigationPage.CurrentPage, TabbedPage.CurrentPage and MasterDetailPage.Detail.
        /// </summary>
        internal static Page CurrentPage()
        {
            Page page = Application.Current.MainPage;
            Page modal = page?.Navigation.ModalStack.LastOrDefault();
            for (page = modal ?? page; Child(page) is Page child; page = child)
            {
            }
            return page;
        }

        /// <summary>
        /// The view models of the page and of the pages it shows, each once; a page that only
        /// inherits its parent's binding context adds nothing.
        /// </summary>
        internal static List<INavigatedAware> Aware(Page page)
        {
            var list = new List<INavigatedAware>();
            for (; page != null; page = Child(page))
            {
                if (page.BindingContext is INavigatedAware aware && !list.Contains(aware) && (page.Parent as BindableObject)?.BindingContext != aware)
                {
                    list.Add(aware);
                }
            }
            return list;
        }

        static Page Child(Page page)
        {
            switch (page)
            {
                case NavigationPage navigation:
                    return navigation.CurrentPage;
                case TabbedPage tabbed:
                    return tabbed.CurrentPage;
                case FlyoutPage master:
                    return master.Detail;
                default:
                    return null;
            }
        }
    }
}
