using Prism.Mvvm;
using Prism.Navigation;

namespace NorleTro.Controls
{
    /// <summary>
    /// Base of the view models that take part in navigation: bindable, with the navigation
    /// callbacks as empty virtual methods for each page to override.
    /// </summary>
    public class ViewModelBase : BindableBase, INavigationAware
    {
        private bool _navigatedTo;

        public virtual void OnNavigatingTo(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Navigation only reports OnNavigatedTo, so OnNavigatingTo runs just before the first
        /// one: once, when the page is navigated to, and not again when the user comes back to it.
        /// </summary>
        void INavigatedAware.OnNavigatedTo(INavigationParameters parameters)
        {
            if (!_navigatedTo)
            {
                _navigatedTo = true;
                OnNavigatingTo(parameters);
            }
            OnNavigatedTo(parameters);
        }
    }
}
