/*
 * Supplies the popup for a Prism Confirmation interaction. GetChildWindow returns the window in
 * ChildWindow, or else a new SelectNonConformancePackItemChildWindow, after setting the
 * confirmation as its DataContext for binding.
 */
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using System;
using System.Windows;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.CrossModule.Interactivity
{
    public sealed class SelectNonConformancePackItemChildWindowAction : PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof (ChildWindow), typeof (SelectNonConformancePackItemChildWindowAction), null);

        public ChildWindow ChildWindow
        {
            get { return (ChildWindow) GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        protected override ChildWindow GetChildWindow(Notification notification)
        {
            var confirmation = notification as Confirmation;

            // A null notification and a notification that is not a Confirmation both yield null
            // from the as cast and are rejected.
            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            // Any window set in ChildWindow is shared by every notification, and each call
            // replaces its DataContext.
            var window = ChildWindow ?? CreateDefaultWindow(confirmation);

            window.DataContext = confirmation;

            return window;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new SelectNonConformancePackItemChildWindow();
        }
    }
}
