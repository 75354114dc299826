// Stands in for Prism: registration of pages and dialogs, on the served Unity container.
using System;
using System.Collections.Generic;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Unity.Forms;
using Unity;
using Unity.Resolution;
using Xamarin.Forms;

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
    }

    public static class IContainerRegistryExtensions
    {
        /// <summary>
        /// Registers the page under its type name; its view model follows the naming convention.
        /// </summary>
        public static void RegisterForNavigation<TView>(this IContainerRegistry containerRegistry) where TView : Page
        {
            ((ContainerRegistry)containerRegistry).Pages[typeof(TView).Name] = typeof(TView);
        }

        public static void RegisterForNavigation<TView, TViewModel>(this IContainerRegistry containerRegistry) where TView : Page
        {
            containerRegistry.RegisterForNavigation<TView>();
            ((ContainerRegistry)containerRegistry).ViewModels[typeof(TView)] = typeof(TViewModel);
        }

        public static IContainerRegistry RegisterDialog<TView, TViewModel>(this IContainerRegistry containerRegistry) where TView : View
        {
            var registry = (ContainerRegistry)containerRegistry;
            registry.Dialogs[typeof(TView).Name] = typeof(TView);
            registry.ViewModels[typeof(TView)] = typeof(TViewModel);
            return containerRegistry;
        }
    }
}

namespace Prism.Unity.Forms
{
    /// <summary>
    /// The Unity container with the names of the pages and dialogs and the view models mapped to
    /// views.
    /// </summary>
    internal sealed class ContainerRegistry : IContainerRegistry
    {
        internal readonly IUnityContainer Container = new UnityContainer();
        internal readonly Dictionary<string, Type> Pages = new Dictionary<string, Type>();
        internal readonly Dictionary<string, Type> Dialogs = new Dictionary<string, Type>();
        internal readonly Dictionary<Type, Type> ViewModels = new Dictionary<Type, Type>();

        /// <summary>
        /// Builds the view registered under the name and wires its view model unless the view
        /// says otherwise.
        /// </summary>
        internal T Create<T>(Dictionary<string, Type> names, string name) where T : BindableObject
        {
            if (!names.TryGetValue(name, out Type type))
            {
                throw new KeyNotFoundException($"'{name}' is not registered.");
            }
            var view = (T)Activator.CreateInstance(type);
            if (ViewModelLocator.GetAutowireViewModel(view) == null)
            {
                ViewModelLocator.SetAutowireViewModel(view, true);
            }
            return view;
        }

        /// <summary>
        /// The registered view model, else NorleTro.Views.X -> NorleTro.ViewModels.XViewModel,
        /// built by the container with an INavigationService bound to the view.
        /// </summary>
        internal void Autowire(BindableObject view)
        {
            Type viewType = view.GetType();
            if (!ViewModels.TryGetValue(viewType, out Type viewModelType))
            {
                viewModelType = viewType.FullName.Contains(".Views.")
                    ? viewType.Assembly.GetType(viewType.FullName.Replace(".Views.", ".ViewModels.") + "ViewModel")
                    : null;
            }
            if (viewModelType != null)
            {
                var navigationService = new PageNavigationService(this, view);
                view.BindingContext = Container.Resolve(viewModelType, new DependencyOverride(typeof(INavigationService), navigationService));
            }
        }
    }
}
