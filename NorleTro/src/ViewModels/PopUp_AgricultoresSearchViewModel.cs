/*
 * Backs a dialog that lets the user search a list of people and pick one. OnDialogOpened receives
 * the full list under "Data" and keeps it as the backup that every search filters. Typed text
 * narrows the visible list by a case-insensitive substring match on NombreCompleto, and choosing
 * an entry closes the dialog with its IDPersona under "Data2".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Prism.AppModel;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using NorleTro.Models.Rest;

namespace NorleTro.ViewModels
{
    class PopUp_AgricultoresSearchViewModel : BindableBase, IDialogAware, IAutoInitialize, IAbracadabra
    {
        public event Action<IDialogParameters> RequestClose;
        public DelegateCommand CloseCommand { get; }

        public Command SearchCommand { get; }
        public Command SelectedCommand { get; }

        /// <summary>
        /// Holds the unfiltered list. It refers to the same List instance received on open, and is
        /// never itself modified because each filter builds a new list.
        /// </summary>
        List<DataPersonaNombres> DataAgricultoresbk;

        private List<DataPersonaNombres> _dataAgricultores;
        public List<DataPersonaNombres> DataAgricultores
        {
            get { return _dataAgricultores; }
            set { SetProperty(ref _dataAgricultores, value); }
        }

        private DataPersonaNombres _agricultorSelected;
        public DataPersonaNombres AgricultorSelected
        {
            get { return _agricultorSelected; }
            set { SetProperty(ref _agricultorSelected, value); }
        }

        public PopUp_AgricultoresSearchViewModel()
        {
            CloseCommand = new DelegateCommand(() =>
            {
                RequestClose.Invoke(null);
            });

            // The command parameter must be the TextChangedEventArgs of the search entry, because
            // it is cast directly.
            SearchCommand = new Command((value) =>
            {
                var data = (Xamarin.Forms.TextChangedEventArgs)value;

                // Filtering starts at three characters. Example: typing "ana" filters, but
                // deleting back to "an" leaves the last filtered list on screen, since only empty
                // text restores the full list.
                if (data.NewTextValue != null && data.NewTextValue.Length > 2)
                {
                    DataAgricultores = DataAgricultoresbk.Where(a => a.NombreCompleto.ToLower().Contains(data.NewTextValue.ToLower())).ToList();
                }
                // Empty or null text restores the full backup list.
                if (string.IsNullOrEmpty(data.NewTextValue))
                {
                    DataAgricultores = DataAgricultoresbk;

                }
            });

            SelectedCommand = new Command(() =>
            {
                AgricultorSelect();
            });
        }

        /// <summary>
        /// Returns only the selected person's IDPersona; AgricultorSelected must be set before this
        /// command runs.
        /// </summary>
        void AgricultorSelect()
        {
            var a = AgricultorSelected;
            DialogParameters p = new DialogParameters();
            p.Add("Data2", AgricultorSelected.IDPersona);

            RequestClose(p);
        }

        public bool CanCloseDialog()
        {
            return true;

        }

        public void OnDialogClosed()
        {

        }

        /// <summary>
        /// The list passed in is used as is, without copying, for both the visible list and the
        /// backup.
        /// </summary>
        public void OnDialogOpened(IDialogParameters parameters)
        {
            var data = parameters.GetValue<List<DataPersonaNombres>>("Data");

            DataAgricultores = new List<DataPersonaNombres>();
            DataAgricultores = data;
            DataAgricultoresbk = DataAgricultores;
        }
    }



}
