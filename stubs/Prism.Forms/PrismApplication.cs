// Stands in for Prism: the application base classes, on the served Unity container.
using Prism.AppModel;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Prism.Unity.Forms;
using Unity;
using Xamarin.Forms;

namespace Prism
{
    /// <summary>
    /// Given by a platform head; nothing of it is called.
    /// </summary>
    public interface IPlatformInitializer
    {
    }

    /// <summary>
    /// Sets up the container and the services, then calls RegisterTypes and OnInitialized from
    /// the constructor.
    /// </summary>
    public abstract class PrismApplicationBase : Application
    {
        internal readonly ContainerRegistry Registry;

        protected PrismApplicationBase(IPlatformInitializer initializer)
        {
            Registry = new ContainerRegistry();
            Registry.Container.RegisterInstance<IEventAggregator>(new EventAggregator());
            Registry.Container.RegisterInstance<IPageDialogService>(new PageDialogService());
            Registry.Container.RegisterInstance<IDialogService>(new DialogService(Registry));
            NavigationService = new PageNavigationService(Registry, null);
            PageAppearing += (sender, page) =>
            {
                (page.BindingContext as IPageLifecycleAware)?.OnAppearing();
                // A NavigationPage on screen can pop a page by itself (the device's back).
                if (page is NavigationPage navigation)
                {
                    navigation.Popped -= PageNavigationService.OnPopped;
                    navigation.Popped += PageNavigationService.OnPopped;
                }
            };
            PageDisappearing += (sender, page) => (page.BindingContext as IPageLifecycleAware)?.OnDisappearing();
            RegisterTypes(Registry);
            OnInitialized();
        }

        public new static PrismApplicationBase Current => Application.Current as PrismApplicationBase;

        /// <summary>
        /// Navigates from the application's main page.
        /// </summary>
        protected INavigationService NavigationService { get; }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }
}

namespace Prism.Unity
{
    public abstract class PrismApplication : PrismApplicationBase
    {
        protected PrismApplication(IPlatformInitializer initializer) : base(initializer)
        {
        }

        public IUnityContainer Container => Registry.Container;
    }
}
