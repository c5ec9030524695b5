/*
 * Shows a dialog chosen by name with a data context and reports a bool result to the callback.
 */
using System;
namespace SyvaVan.Client.Infrastructure.Services
{
    public interface IDialogService
    {
        void ShowDialog(string dialogName, object dataContext, Action<bool> callback);

    }
}
