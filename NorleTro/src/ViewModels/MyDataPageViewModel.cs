/*
 * Builds the "my data" menu and navigates to the page of whichever entry is chosen. The
 * constructor adds at most four entries, in a fixed order: identification, contact, addresses,
 * basic data. Each appears only when the matching `Permite…` flag on `App.CurrentProgram` is true,
 * and the menu is empty if none are. A tap navigates to `MenuItemSelected.PathPage`, while
 * `NavigateCommand` takes the page name directly. Both go through `Navigate`.
 */
using System.Collections.Generic;
using MvvmHelpers;
using MvvmHelpers.Commands;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using NorleTro.Models;


namespace NorleTro.ViewModels
{
    public class MyDataPageViewModel : BindableBase
    {
        private readonly INavigationService _navigationService;
        private ObservableRangeCollection<MenuItem> _menuList;
        public MyDataPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            NavigateCommand = new DelegateCommand<string>(Navigate);
            ItemTappedCommand = new DelegateCommand(OnItemTapped);
            var list = new List<MenuItem>();
            if (App.CurrentProgram.PermiteActualizarDatosIdentificacion)
            {
                list.Add(new MenuItem { PathPage = "UpdateIdentificationPage", ImageUrl = "arrow_forward.png", Name = "IDENTIFICACIÓN" });
            }

            if (App.CurrentProgram.PermiteActualizarDatosContacto)
            {
                list.Add(new MenuItem { PathPage = "UpdateContactPage", ImageUrl = "arrow_forward.png", Name = "CONTACTO" });
            }

            if (App.CurrentProgram.PermiteActualizarDirecciones)
            {
                list.Add(new MenuItem { PathPage = "UpdateAddressPage", ImageUrl = "arrow_forward.png", Name = "DIRECCIONES" });
            }

            if (App.CurrentProgram.PermiteActualizarDatosBasicos)
            {
                list.Add(new MenuItem { PathPage = "UpdateBasicDataPage", ImageUrl = "arrow_forward.png", Name = "DATOS BÁSICOS" });
            }

            // The items are gathered in a plain list first and then added to the observable
            // collection in a single range call.
            MenuList = new ObservableRangeCollection<MenuItem>();
            MenuList.AddRange(list);
        }

        public ObservableRangeCollection<MenuItem> MenuList
        {
            get => _menuList;
            set => SetProperty(ref _menuList, value);
        }

        public MenuItem MenuItemSelected { get; set; }

        public DelegateCommand<string> NavigateCommand { get; set; }
        public DelegateCommand ItemTappedCommand { get; set; }

        /// <summary>
        /// Depends on the view having already set `MenuItemSelected` to the tapped entry before the
        /// command fires.
        /// </summary>
        private void OnItemTapped()
        {
            Navigate(MenuItemSelected.PathPage);
        }

        /// <summary>
        /// Starts navigation without awaiting it, so the command returns before the page change
        /// completes.
        /// </summary>
        private void Navigate(string name)
        {
            _navigationService.NavigateAsync(name);
        }
    }
}
