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
        public virtual void OnNavigatingTo(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }
    }
}
