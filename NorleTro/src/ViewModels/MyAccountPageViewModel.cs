/*
 * Exposes only a fixed "Mi Perfil" title for binding.
 */
using Prism.Mvvm;

namespace NorleTro.ViewModels
{
    public class MyAccountPageViewModel : BindableBase
    {
        public string Title { get; set; } = "Mi Perfil";

        public MyAccountPageViewModel()
        {


        }
    }
}
