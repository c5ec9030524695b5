/*
 * Supplies the popup for a Prism Confirmation interaction. GetChildWindow uses the window in
 * ChildWindow, or else a new SelectNonConformanceReasonChildWindow, and binds the confirmation as
 * its DataContext.
 */
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using System;
using System.Windows;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.CrossModule.Interactivity
{
    public sealed class SelectNonConformanceReasonChildWindowAction : PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof(ChildWindow), typeof(SelectNonConformanceReasonChildWindowAction), null);

        public ChildWindow ChildWindow
        {
            get { return (ChildWindow)GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        protected override ChildWindow GetChildWindow(Notification notification)
        {
            var confirmation = notification as Confirmation;

            // The as cast gives null for a null notification and for a plain Notification, so both
            // throw here.
            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            // A window set in ChildWindow is reused for every call; otherwise each call builds a
            // fresh default window.
            var window = ChildWindow ?? CreateDefaultWindow(confirmation);

            window.DataContext = confirmation;

            return window;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new SelectNonConformanceReasonChildWindow();
        }
    }
}
