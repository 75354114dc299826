// Stands in for Prism: alerts through the current page.
using System.Threading.Tasks;
using Prism.Navigation;

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);

        Task DisplayAlertAsync(string title, string message, string cancelButton);
    }

    /// <summary>
    /// Alerts go to Page.DisplayAlert of the page on screen (PageUtilities.CurrentPage).
    /// </summary>
    internal sealed class PageDialogService : IPageDialogService
    {
        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton)
        {
            return PageUtilities.CurrentPage().DisplayAlert(title, message, acceptButton, cancelButton);
        }

        public Task DisplayAlertAsync(string title, string message, string cancelButton)
        {
            return PageUtilities.CurrentPage().DisplayAlert(title, message, cancelButton);
        }
    }
}
