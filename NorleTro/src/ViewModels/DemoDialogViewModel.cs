/*
 * Backs a Prism dialog that shows a single message. When the dialog opens, OnDialogOpened copies
 * its "Message" parameter into the bound Message property. CloseCommand raises RequestClose with
 * null parameters, and CanCloseDialog lets every close request through.
 */
using System;
using Prism.AppModel;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace NorleTro.ViewModels
{
    public class DemoDialogViewModel : BindableBase, IDialogAware, IAbracadabra
    {
        private string _message;
        public string Message
        {
            get => _message; set => SetProperty(ref _message, value);
        }


        public DelegateCommand CloseCommand { get; }
        public DemoDialogViewModel()
        {
            CloseCommand = new DelegateCommand(() =>
            {
                RequestClose(null);
            });

        }

        public event Action<IDialogParameters> RequestClose;

        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            Message = parameters.GetValue<string>("Message");
        }
    }
}
