/*
 * Supplies the print-option popup for a Prism Confirmation interaction. GetChildWindow returns the
 * window in ChildWindow, or else a new SelectPrintOptionChildWindow, with the confirmation as its
 * DataContext.
 */
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using System;
using System.Windows;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.CrossModule.Interactivity
{
    public sealed class SelectPrintOptionChildWindowAction : PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof (ChildWindow), typeof (SelectPrintOptionChildWindowAction), null);

        public ChildWindow ChildWindow
        {
            get { return (ChildWindow) GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        protected override ChildWindow GetChildWindow(Notification notification)
        {
            var confirmation = notification as Confirmation;

            // Both a null notification and a non-Confirmation notification become null through the
            // as cast and are rejected.
            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            // A configured window is shared across all notifications; a default is created only
            // when the property is null.
            var window = ChildWindow ?? CreateDefaultWindow(confirmation);

            window.DataContext = confirmation;

            return window;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new SelectPrintOptionChildWindow();
        }
    }
}
