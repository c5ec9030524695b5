/*
 * Supplies the window that a Prism interaction request shows. GetChildWindow overrides the
 * PopupChildWindowActionBase hook and accepts only a Confirmation. It reuses a window set through
 * the bindable ChildWindow property, or else creates a SelectFilterItemsChildWindow, and makes the
 * confirmation that window's DataContext.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.Compliance.Interactivity
{
    public class SelectFilterItemsChildWindowAction : PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register(
                "ChildWindow",
                typeof(ChildWindow),
                typeof(SelectFilterItemsChildWindowAction),
                new PropertyMetadata(null));

        public ChildWindow ChildWindow
        {
            get { return (ChildWindow)GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        protected override ChildWindow GetChildWindow(Notification notification)
        {
            var confirmation = notification as Confirmation;
            // A plain Notification or a null argument both end here with ArgumentException, before
            // any window is chosen.
            if (confirmation == null)
            {
                throw new ArgumentException(
                    "Expected a non-null confirmation");
            }

            // An assigned window is shared across requests, so each request overwrites its
            // DataContext.
            ChildWindow notificationWindow = ChildWindow
                ?? CreateDefaultWindow(confirmation);
            notificationWindow.DataContext = confirmation;
            return notificationWindow;
        }

        /// <summary>
        /// The argument is not used, and every call builds a fresh window.
        /// </summary>
        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new SelectFilterItemsChildWindow();
        }
    }
}
