/*
 * Empty Prism bindable view model with no properties, commands or behaviour.
 */
using Prism.Commands;
using Prism.Mvvm;

namespace NorleTro.ViewModels
{
    public class StartWizardViewModel: BindableBase
    {
        public StartWizardViewModel()
        {
        }
    }
}
