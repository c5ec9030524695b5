/*
 * Supplies the popup for a LoadUnloadConfirmation, defaulting to
 * LoadUnloadConfirmationChildWindow. The base action passes the raised notification to
 * GetChildWindow, which checks its type and picks the assigned ChildWindow or builds the default.
 * It sets the confirmation as DataContext, so the window's bindings reach its captions and
 * ReturnValue.
 */
using System;
using System.Windows;

namespace SyvaVan.Client.Modules.WashRoom.Interactivity
{
    public sealed class LoadUnloadConfirmationAction :
        Infrastructure.Interactivity.PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register(
                "ChildWindow",
                typeof(Microsoft.Windows.Controls.ChildWindow),
                typeof(LoadUnloadConfirmationAction),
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
            // This action is stricter than the sibling actions: a plain Confirmation, lacking the
            // load/unload captions, fails this cast and is rejected below.
            var confirmation
                = notification as LoadUnloadConfirmation;

            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            // The window set through ChildWindow wins; otherwise a new
            // LoadUnloadConfirmationChildWindow is created on each call.
            var childWindow = ChildWindow ?? CreateDefaultWindow(confirmation);
            childWindow.DataContext = confirmation;
            return childWindow;
        }

        private Microsoft.Windows.Controls.ChildWindow CreateDefaultWindow(
            Microsoft.Practices.Prism.Interactivity.InteractionRequest.Notification notification)
        {
            return new LoadUnloadConfirmationChildWindow();
        }

        public string LoadButtonCaption { get; set; }
        public string UnloadButtonCaption { get; set; }
        public string CancelButtonCaption { get; set; }
    }
}
