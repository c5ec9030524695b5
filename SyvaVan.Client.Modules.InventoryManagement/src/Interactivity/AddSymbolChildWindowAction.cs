/*
 * Supplies the child window for an interaction request. GetChildWindow accepts only a
 * Confirmation, takes the window set through the ChildWindow property or else a new
 * AddSymbolChildWindow, and makes the confirmation that window's DataContext.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.InventoryManagement.Interactivity
{
    public sealed class AddSymbolChildWindowAction : PopupChildWindowActionBase
    {
        public ChildWindow ChildWindow
        {
            get { return (ChildWindow)GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof(ChildWindow), typeof(AddSymbolChildWindowAction), null);

        protected override ChildWindow GetChildWindow(Notification notification)
        {
            // The as-cast gives null for a null notification and for a plain Notification alike,
            // so both end in the ArgumentException.
            var confirmation = notification as Confirmation;
            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            ChildWindow childWindow = ChildWindow
                ?? CreateDefaultWindow(confirmation);

            childWindow.DataContext = confirmation;
            return childWindow;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {

            return new AddSymbolChildWindow();
        }
    }
}
