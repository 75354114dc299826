using System;
using System.Collections.ObjectModel;
using System.Linq;
using NorleTro.Models;
using Prism.Commands;
using Prism.Mvvm;

namespace NorleTro.ViewModels
{
    /// <summary>
    /// Onboarding carousel shown once before sign-in: the program's slides, a next button that
    /// wraps around, and an exit to the sign-in screens.
    /// </summary>
    public class WizardOnboardingViewModel : BindableBase
    {
        public DelegateCommand NavToRegisterPageCommand { get; }
        public DelegateCommand NextCommand { get; }

        private ObservableCollection<objWizard> _Data = new ObservableCollection<objWizard>();
        public ObservableCollection<objWizard> Data
        {
            get => _Data;
            set => SetProperty(ref _Data, value);
        }

        private int _Position;
        public int Position
        {
            get => _Position;
            set => SetProperty(ref _Position, value);
        }

        public WizardOnboardingViewModel()
        {
            NavToRegisterPageCommand = new DelegateCommand(() => App.Instance.ClearNavigationToLogin());
            NextCommand = new DelegateCommand(() => Position = Position < Data.Count - 1 ? Position + 1 : 0);
        }

        /// <summary>
        /// Loads the program's slides in their order, replacing those shown.
        /// </summary>
        public async void LoadData()
        {
            try
            {
                var slides = await DataAccess.DataAccess.GetOnBoarding(App.CurrentProgram.IdPrograma);
                Data = new ObservableCollection<objWizard>(slides.OrderBy(a => a.Orden).Select(item => new objWizard
                {
                    NameIMG = item.ImagenUrl,
                    Titulo = item.Titulo,
                    Texto = item.SubTitulo
                }));
                Position = 0;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());
            }
        }
    }
}
