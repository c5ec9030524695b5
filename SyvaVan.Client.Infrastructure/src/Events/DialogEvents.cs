using System;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Infrastructure.Events
{
    /// <summary>
    /// Asks the shell to open the window exported under ViewName as a modal dialog.
    /// </summary>
    public sealed class ShowDialogEvent : CompositePresentationEvent<ShowDialogEventArgs>
    {
    }

    public sealed class ShowDialogEventArgs
    {
        /// <summary>
        /// Name of the exported Window to open.
        /// </summary>
        public string ViewName { get; set; }

        public object DataContext { get; set; }

        /// <summary>
        /// Receives true when the dialog was accepted; may be null.
        /// </summary>
        public Action<bool> Callback { get; set; }
    }

    /// <summary>
    /// Asks the shell for a yes/no confirmation.
    /// </summary>
    public sealed class ShowConfirmationEvent : CompositePresentationEvent<ShowConfirmationEventArgs>
    {
    }

    public sealed class ShowConfirmationEventArgs
    {
        public string Title { get; set; }
        public object Content { get; set; }
        public string YesButtonCaption { get; set; }
        public string NoButtonCaption { get; set; }

        /// <summary>
        /// Receives true when the user chose the yes button.
        /// </summary>
        public Action<bool> CallbackWithConfirmation { get; set; }
    }

    /// <summary>
    /// Asks the shell to show a notification.
    /// </summary>
    public sealed class ShowNotifcationEvent : CompositePresentationEvent<ShowNotificationEventArgs>
    {
    }

    public sealed class ShowNotificationEventArgs
    {
        public NotificationTypeEnum Type { get; set; }
        public string Title { get; set; }
        public object Content { get; set; }
        public string OKButtonCaption { get; set; }

        /// <summary>
        /// Runs once the notification has been closed.
        /// </summary>
        public Action Callback { get; set; }
    }

    /// <summary>
    /// Asks the shell for a free text entry.
    /// </summary>
    public sealed class ShowQuickTextEvent : CompositePresentationEvent<ShowQuickTextEventArgs>
    {
    }

    public sealed class ShowQuickTextEventArgs
    {
        public string Title { get; set; }

        /// <summary>
        /// The QuickTextDTO the dialog edits.
        /// </summary>
        public object Content { get; set; }

        public Action<bool, QuickTextDTO> Callback { get; set; }
    }

    /// <summary>
    /// Asks the shell for a choice from a list.
    /// </summary>
    public sealed class ShowQuickListEvent : CompositePresentationEvent<ShowQuickListEventArgs>
    {
    }

    public sealed class ShowQuickListEventArgs
    {
        public string Title { get; set; }

        /// <summary>
        /// The QuickListDTO the dialog edits.
        /// </summary>
        public object Content { get; set; }

        public Action<bool, QuickListDTO> Callback { get; set; }
    }

    /// <summary>
    /// Asks the shell for a choice between options.
    /// </summary>
    public sealed class ShowQuickOptionEvent : CompositePresentationEvent<ShowQuickOptionEventArgs>
    {
    }

    public sealed class ShowQuickOptionEventArgs
    {
        public string Title { get; set; }

        /// <summary>
        /// The OptionsViewModel the dialog edits.
        /// </summary>
        public object Content { get; set; }

        public Action<bool, OptionsViewModel> Callback { get; set; }
    }

    /// <summary>
    /// Asks the shell for a choice of one item.
    /// </summary>
    public sealed class ShowSelectedItemEvent : CompositePresentationEvent<ShowSelectedItemEventArgs>
    {
    }

    public sealed class ShowSelectedItemEventArgs
    {
        public string Title { get; set; }

        /// <summary>
        /// The SelectedItemViewModel the dialog edits.
        /// </summary>
        public object Content { get; set; }

        public Action<bool, SelectedItemViewModel> Callback { get; set; }
    }

    /// <summary>
    /// Asks the shell for a quantity.
    /// </summary>
    public sealed class ShowEditQuantityEvent : CompositePresentationEvent<ShowEditQuantityEventArgs>
    {
    }

    public sealed class ShowEditQuantityEventArgs
    {
        public string Title { get; set; }

        /// <summary>
        /// The boxed int quantity the dialog edits.
        /// </summary>
        public object Content { get; set; }

        public Action<bool, int> Callback { get; set; }
    }

    /// <summary>
    /// Asks the shell to show a request or response error.
    /// </summary>
    public sealed class ShowRequestResponseErrorEvent : CompositePresentationEvent<ShowRequestResponseErrorEventArgs>
    {
    }

    public sealed class ShowRequestResponseErrorEventArgs
    {
        public string Title { get; set; }
        public string Content { get; set; }

        /// <summary>
        /// The full exception text, offered to administrators for copying.
        /// </summary>
        public string FullMessage { get; set; }

        /// <summary>
        /// True for a client/server version mismatch; the application closes once it is
        /// acknowledged.
        /// </summary>
        public bool VersionError { get; set; }
    }

    /// <summary>
    /// Asks for the load / unload / cancel choice of a washer.
    /// </summary>
    public sealed class ShowLoadUnloadEvent : CompositePresentationEvent<ShowLoadUnloadEventArgs>
    {
    }

    public sealed class ShowLoadUnloadEventArgs
    {
        public string Title { get; set; }
        public object Content { get; set; }
        public string LoadCaption { get; set; }
        public string UnloadCaption { get; set; }
        public string CancelCaption { get; set; }

        /// <summary>
        /// Receives the ReturnValue the dialog set for the button chosen.
        /// </summary>
        public Action<int> CallbackWithConfirmation { get; set; }
    }
}
