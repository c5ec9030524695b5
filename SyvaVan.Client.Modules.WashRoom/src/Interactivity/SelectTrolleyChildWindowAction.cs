/*
 * Resolves the popup used when a trolley-selection confirmation is raised. The base action hands
 * the notification to GetChildWindow, which rejects input that is not a Confirmation. It picks the
 * ChildWindow dependency property value when one is assigned, or else a new
 * SelectTrolleyChildWindow. It then sets the confirmation as DataContext, so the window's bindings
 * work against the request.
 */
using System;
using System.Windows;

namespace SyvaVan.Client.Modules.WashRoom.Interactivity
{
    public sealed class SelectTrolleyChildWindowAction :
        Infrastructure.Interactivity.PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register(
                "ChildWindow",
                typeof(Microsoft.Windows.Controls.ChildWindow),
                typeof(SelectTrolleyChildWindowAction),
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

            // An assigned window is returned on every call and only its DataContext changes;
            // otherwise each request gets its own new window.
            var childWindow = ChildWindow ?? CreateDefaultWindow(confirmation);
            childWindow.DataContext = confirmation;
            return childWindow;
        }

        private Microsoft.Windows.Controls.ChildWindow CreateDefaultWindow(
            Microsoft.Practices.Prism.Interactivity.InteractionRequest.Notification notification)
        {
            return new SelectTrolleyChildWindow();
        }
    }
}
