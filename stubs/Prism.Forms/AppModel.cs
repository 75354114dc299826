// Stands in for Prism: interfaces view models implement.
using System;

namespace Prism
{
    public interface IActiveAware
    {
        bool IsActive { get; set; }

        event EventHandler IsActiveChanged;
    }
}

namespace Prism.AppModel
{
    /// <summary>
    /// Called on the page's view model when the page appears and disappears.
    /// </summary>
    public interface IPageLifecycleAware
    {
        void OnAppearing();

        void OnDisappearing();
    }

    public interface IAbracadabra
    {
    }

    public interface IAutoInitialize : IAbracadabra
    {
    }
}
