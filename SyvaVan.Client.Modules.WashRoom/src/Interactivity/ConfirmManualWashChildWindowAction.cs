/*
 * Chooses and prepares the popup for a Prism confirmation interaction, defaulting to
 * ConfirmManualWashChildWindow. The base action calls GetChildWindow with the raised notification.
 * The method accepts only a Confirmation and uses the window from the ChildWindow dependency
 * property when one is assigned, or else builds a new default window. It then sets the
 * confirmation as the window's DataContext, so the window's bindings read and set the request's
 * fields.
 */
using System;
using System.Windows;

namespace SyvaVan.Client.Modules.WashRoom.Interactivity
{
    public sealed class ConfirmManualWashChildWindowAction :
        Infrastructure.Interactivity.PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register(
                "ChildWindow",
                typeof(Microsoft.Windows.Controls.ChildWindow),
                typeof(ConfirmManualWashChildWindowAction),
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

            // A plain Notification or a null one fails the as-cast and ends here as an exception.
            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            var childWindow = ChildWindow ?? CreateDefaultWindow(confirmation);
            childWindow.DataContext = confirmation;
            return childWindow;
        }

        private Microsoft.Windows.Controls.ChildWindow CreateDefaultWindow(
            Microsoft.Practices.Prism.Interactivity.InteractionRequest.Notification notification)
        {
            return new ConfirmManualWashChildWindow();
        }
    }
}
