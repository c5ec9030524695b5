/*
 * Supplies the reject-to-wash confirmation popup for an interaction request. GetChildWindow
 * rejects anything but a Confirmation, picks the window set on ChildWindow or builds a
 * ConfirmRejectToWashChildWindow, and binds the confirmation to it as data context.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.IAP.Interactivity
{
    public sealed class ConfirmRejectToWashChildWindowAction : PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof(ChildWindow),
                                        typeof(ConfirmRejectToWashChildWindowAction), new PropertyMetadata(null));

        public ChildWindow ChildWindow
        {
            get { return (ChildWindow)GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        protected override ChildWindow GetChildWindow(Notification notification)
        {
            var context = notification as Confirmation;
            if (context == null) { throw new ArgumentException("Expected a non-null confirmation"); }
            // An assigned ChildWindow is reused across requests; only when it is null is a window
            // built per call.
            var confirmationChildWindow = ChildWindow ?? CreateDefaultWindow(context);
            confirmationChildWindow.DataContext = context;
            return confirmationChildWindow;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            // Returned as a ChildWindow, which compiles only because the partial class derives
            // from ChildWindow in its other part.
            return new ConfirmRejectToWashChildWindow();
        }
    }
}
