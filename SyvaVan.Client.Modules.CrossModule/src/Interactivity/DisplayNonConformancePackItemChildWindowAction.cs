/*
 * Supplies the popup for a Prism Confirmation interaction. GetChildWindow uses the window in the
 * ChildWindow property, or else a new DisplayNonConformancePackItemChildWindow, and makes the
 * confirmation its DataContext so bindings resolve against it.
 */
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using System;
using System.Windows;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.CrossModule.Interactivity
{
    public sealed class DisplayNonConformancePackItemChildWindowAction : PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof (ChildWindow), typeof (DisplayNonConformancePackItemChildWindowAction), null);

        public ChildWindow ChildWindow
        {
            get { return (ChildWindow) GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        protected override ChildWindow GetChildWindow(Notification notification)
        {
            var confirmation = notification as Confirmation;

            // A null notification and a Notification that is not a Confirmation both reach this
            // throw, because the as cast yields null for each.
            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            // The default window is built only when no window is set; a set window is shared
            // across all notifications.
            var window = ChildWindow ?? CreateDefaultWindow(confirmation);

            window.DataContext = confirmation;

            return window;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new DisplayNonConformancePackItemChildWindow();
        }
    }
}
