// Stands in for Prism: dialogs, views registered by name and shown over the current page.
using System;
using System.Linq;
using Prism.Common;
using Prism.Mvvm;
using Prism.Unity.Forms;
using Xamarin.Forms;

namespace Prism.Services.Dialogs
{
    public interface IDialogService
    {
        void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback);
    }

    public static class IDialogServiceExtensions
    {
        public static void ShowDialog(this IDialogService dialogService, string name, IDialogParameters parameters)
        {
            dialogService.ShowDialog(name, parameters, null);
        }
    }

    public interface IDialogAware
    {
        bool CanCloseDialog();

        void OnDialogClosed();

        void OnDialogOpened(IDialogParameters parameters);

        event Action<IDialogParameters> RequestClose;
    }

    public interface IDialogParameters
    {
        bool ContainsKey(string key);

        T GetValue<T>(string key);
    }

    public class DialogParameters : ParametersBase, IDialogParameters
    {
    }

    public interface IDialogResult
    {
        IDialogParameters Parameters { get; }
    }

    internal sealed class DialogResult : IDialogResult
    {
        public DialogResult(IDialogParameters parameters)
        {
            Parameters = parameters;
        }

        public IDialogParameters Parameters { get; }
    }

    /// <summary>
    /// Shows the dialog view, with its view model, as the content of a modal ContentPage pushed
    /// on the application's main page. RequestClose pops that page when CanCloseDialog allows,
    /// then OnDialogClosed and the callback run with the parameters given (empty for null).
    /// </summary>
    internal sealed class DialogService : IDialogService
    {
        readonly ContainerRegistry _registry;

        internal DialogService(ContainerRegistry registry)
        {
            _registry = registry;
        }

        public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            var view = _registry.Create<View>(_registry.Dialogs, name);
            var aware = (IDialogAware)view.BindingContext;
            var host = new ContentPage { Content = view };
            bool closed = false;
            Action<IDialogParameters> close = null;
            close = async result =>
            {
                if (closed || !aware.CanCloseDialog())
                {
                    return;
                }
                closed = true;
                aware.RequestClose -= close;
                if (host.Navigation.ModalStack.LastOrDefault() == host)
                {
                    await host.Navigation.PopModalAsync();
                }
                aware.OnDialogClosed();
                callback?.Invoke(new DialogResult(result ?? new DialogParameters()));
            };
            aware.RequestClose += close;
            aware.OnDialogOpened(parameters ?? new DialogParameters());
            if (!closed)
            {
                Application.Current.MainPage.Navigation.PushModalAsync(host);
            }
        }
    }
}

namespace Prism.Services.Dialogs.Xaml
{
    /// <summary>
    /// Layout hints XAML sets on a dialog's root; nothing reads them.
    /// </summary>
    public static class DialogLayout
    {
        public static readonly BindableProperty RelativeWidthRequestProperty =
            BindableProperty.CreateAttached("RelativeWidthRequest", typeof(double?), typeof(DialogLayout), null);

        public static double? GetRelativeWidthRequest(BindableObject bindable)
        {
            return (double?)bindable.GetValue(RelativeWidthRequestProperty);
        }

        public static void SetRelativeWidthRequest(BindableObject bindable, double? value)
        {
            bindable.SetValue(RelativeWidthRequestProperty, value);
        }
    }
}
