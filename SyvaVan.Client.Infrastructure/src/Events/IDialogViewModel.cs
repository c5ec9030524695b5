/*
 * Contract for a dialog's view model: close notification, a close veto, and close requests.
 */
using System;
namespace SyvaVan.Client.Infrastructure.Events {
    public interface IDialogViewModel {
        void Closed();

        bool AllowClose();

        event EventHandler CloseRequest;
    }
}
