/*
 * Prism dialog view model that receives a list of Servicio items under the "Data" key when opened,
 * keeps the full list as a backup, and filters the bound list by NombreCorto as the user types.
 * Choosing an item closes the dialog with its IDPremio under "Data2", while CloseCommand closes
 * with null parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.AppModel;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Xamarin.Forms;
using NorleTro.Models.Rest;

namespace NorleTro.ViewModels
{
    public class PopUp_ServiciosPublicosViewModel : BindableBase, IDialogAware, IAutoInitialize, IAbracadabra
    {
        public event Action<IDialogParameters> RequestClose;

        /// <summary>
        /// Unfiltered list set in OnDialogOpened; searches filter from it, and clearing the text
        /// restores it.
        /// </summary>
        private List<Servicio> DataServiciosbk;
        private List<Servicio> _DataServicios;
        public List<Servicio> DataServicios
        {
            get { return _DataServicios; }
            set { SetProperty(ref _DataServicios, value); }
        }

        private Servicio _servicioSelected;
        public Servicio ServicioSelected
        {
            get { return _servicioSelected; }
            set { SetProperty(ref _servicioSelected, value); }
        }

        public DelegateCommand CloseCommand { get; }
        public Command SearchCommand { get; }

        public Command SelectedCommand { get; }

        public PopUp_ServiciosPublicosViewModel()
        {
            CloseCommand = new DelegateCommand(() => RequestClose(null));

            SearchCommand = new Command((value) =>
            {
                var data = (TextChangedEventArgs)value;

                // Filters only from three characters on, so one or two characters leave the
                // current list unchanged; the match is a case-insensitive substring test on
                // NombreCorto.
                if (data.NewTextValue?.Length > 2)
                {
                    DataServicios = DataServiciosbk.Where(a => a.NombreCorto.ToLower().Contains(data.NewTextValue.ToLower()))
                                              .ToList();
                }
                if (string.IsNullOrEmpty(data.NewTextValue))
                {
                    DataServicios = DataServiciosbk;
                }
            });

            SelectedCommand = new Command(() =>
            {
                ServicioSelect();
            });
        }

        void ServicioSelect()
        {
            var aux = ServicioSelected;
            var result = new DialogParameters();
            // ServicioSelected must be set before SelectedCommand runs; only its IDPremio is
            // returned.
            result.Add("Data2", ServicioSelected.IDPremio);
            RequestClose(result);
        }

        public bool CanCloseDialog() => true;
        public void OnDialogClosed() { }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            var aux = parameters.GetValue<List<Servicio>>("Data");
            DataServicios = new List<Servicio>();
            DataServicios = aux;
            // The backup refers to the same list instance, and filtering builds new lists, so it
            // stays whole.
            DataServiciosbk = DataServicios;
        }
    }
}
