/*
 * Backs a generic confirmation dialog with two buttons, shown through Prism's dialog service.
 * OnDialogOpened takes Title, Message and SVGImage from the dialog parameters, and the accept or
 * cancel button closes the dialog with a boolean "result" that callers, such as the version-update
 * prompt on the welcome screen, read in their callbacks.
 */
using NorleTro.DataAccess;
using NorleTro.Models;

using Rg.Plugins.Popup.Services;

using Prism.AppModel;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services;
using SkiaSharp.Extended.Svg;
using System;
using Prism.Services.Dialogs;
using Xamarin.Forms.Xaml;

namespace NorleTro.ViewModels
{
    public class PopUp_DosBotonesViewModel : BindableBase, IDialogAware, IAutoInitialize, IAbracadabra
    {

        private string _SVGImage;
        private string _title;
        private string _message;
        private bool _resultButton;

        public DelegateCommand CloseCommand { get; }
        public DelegateCommand AcceptButtonCommand { get; }
        public DelegateCommand CancelButtonComand { get; }

        public event Action<IDialogParameters> RequestClose;



        public PopUp_DosBotonesViewModel()
        {
            AcceptButtonCommand = new DelegateCommand(AcceptButton);
            CancelButtonComand = new DelegateCommand(CancelButton);

            // Closing through this command passes null parameters, so a caller gets no "result"
            // entry, unlike the two buttons.
            this.CloseCommand = new DelegateCommand(() =>
            {
                RequestClose(null);
            });






        }

        public bool CanCloseDialog()
        {
            return true;
            
        }

        public void OnDialogClosed()
        {

        }


        public string SVGImage 
        { 
            get => this._SVGImage;
            set => this.SetProperty<string>(ref this._SVGImage, value, "SVGImage");
        }


        public string Title
           {
            get => _title; 
            set => SetProperty(ref _title, value,"Title");
           }
        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value, "Message");
        }

        public bool ResultButton
        {
            get => _resultButton;
            set => SetProperty(ref _resultButton, value, "ResultButton");
        }

        /// <summary>
        /// Closes with "result" = false; ResultButton keeps the same value afterwards.
        /// </summary>
        void CancelButton()
        {
            ResultButton = false;
            DialogParameters p = new DialogParameters();
            p.Add("result", ResultButton);

            RequestClose(p);
        }

        /// <summary>
        /// Closes with "result" = true, which callers treat as confirmation.
        /// </summary>
        void AcceptButton()
        {
            ResultButton = true;
            DialogParameters p = new DialogParameters();
            p.Add("result", ResultButton);

            RequestClose(p);
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            Title = parameters.GetValue<string>("Title");
            Message = parameters.GetValue<string>("Message");
            SVGImage = parameters.GetValue<string>("SVGImage");
            // A missing or empty image parameter falls back to "Alert.svg"; Title and Message are
            // left null when absent.
            if (string.IsNullOrEmpty(SVGImage))
            {
                SVGImage = "Alert.svg";
            }
        }
    }
}
