/*
 * Supplies the edit-quantity popup and keeps it open until a confirmed request has an acceptable
 * reason. GetChildWindow requires a Confirmation and uses the assigned ChildWindow or a new
 * SetCheckEditQuantityChildWindow. It binds the confirmation as DataContext and attaches a Closing
 * handler that inspects the SetCheckingEditQuantityParams in the confirmation's Content. A
 * confirmed close with a bad reason is cancelled, and the request is marked unconfirmed again.
 */
using SyvaVan.Client.Modules.WashRoom.ViewModels;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using System;
using System.Windows;

namespace SyvaVan.Client.Modules.WashRoom.Interactivity
{
    public sealed class SetCheckEditQuantityChildWindowAction :
        Infrastructure.Interactivity.PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register(
                "ChildWindow",
                typeof(Microsoft.Windows.Controls.ChildWindow),
                typeof(SetCheckEditQuantityChildWindowAction),
                null);

        public Microsoft.Windows.Controls.ChildWindow ChildWindow
        {
            get
            {
                return (Microsoft.Windows.Controls.ChildWindow)GetValue(ChildWindowProperty);
            }
            set { SetValue(ChildWindowProperty, value); }
        }

        protected override Microsoft.Windows.Controls.ChildWindow GetChildWindow(
            Microsoft.Practices.Prism.Interactivity.InteractionRequest.Notification notification)
        {
            var confirmation
                = notification as Microsoft.Practices.Prism.Interactivity.InteractionRequest.Confirmation;

            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            var childWindow = ChildWindow ?? CreateDefaultWindow(confirmation);
            childWindow.DataContext = confirmation;
            // Only confirmed closes are checked; a cancelled close passes through without reading
            // the reason.
            childWindow.Closing += (s, e) =>
            {
                var setCheckingEditQuantityParams = confirmation.Content
                    as SetCheckingEditQuantityParams;

                if (confirmation.Confirmed)
                {
                    // Reason needs non-whitespace text of at most 150 characters: "  " or a
                    // 151-character string cancels the close, while a 150-character reason lets it
                    // proceed.
                    if (string.IsNullOrWhiteSpace(setCheckingEditQuantityParams.Reason) ||
                        setCheckingEditQuantityParams.Reason.Length > 150)
                    {
                        e.Cancel = true;
                        // Resetting Confirmed keeps the request from reading as confirmed while
                        // the window stays open.
                        confirmation.Confirmed = false;
                    }
                }
            };
            return childWindow;
        }

        private Microsoft.Windows.Controls.ChildWindow CreateDefaultWindow(
            Microsoft.Practices.Prism.Interactivity.InteractionRequest.Notification notification)
        {
            return new SetCheckEditQuantityChildWindow();
        }
    }
}
