/*
 * Prism bindable view model that holds no state, commands or logic.
 */
using Prism.Mvvm;

namespace NorleTro.ViewModels
{
    public class AddAddressViewModel : BindableBase
    {
        public AddAddressViewModel()
        {
        
        }
    }
}
