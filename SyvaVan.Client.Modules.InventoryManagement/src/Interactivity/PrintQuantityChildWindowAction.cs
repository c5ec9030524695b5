/*
 * Supplies the child window for a Prism interaction request by overriding the GetChildWindow hook
 * of PopupChildWindowActionBase. The notification must be a Confirmation. The window is the
 * ChildWindow property when XAML sets it, or else a new PrintQuantityChildWindow, and it gets the
 * confirmation as its DataContext so its bindings read and write that confirmation.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.InventoryManagement.Interactivity
{
    public sealed class PrintQuantityChildWindowAction : PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof(ChildWindow), typeof(PrintQuantityChildWindowAction), new PropertyMetadata(null));

        /// <summary>
        /// View to display at a modal window. Accepts null.
        /// </summary>
        public ChildWindow ChildWindow
        {
            get { return (ChildWindow)GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        /// <summary>
        /// override to provide your own child window
        /// </summary>
        protected override ChildWindow GetChildWindow(Notification notification)
        {
            var confirmation = notification as Confirmation;
            // A plain Notification or a null notification fails the cast and throws, instead of
            // opening a window with no confirmation to bind.
            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            // A ChildWindow that has been set is reused for every request; a default window is
            // built fresh each time.
            ChildWindow window = ChildWindow ?? CreateDefaultWindow(confirmation);
            window.DataContext = confirmation;
            return window;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new PrintQuantityChildWindow();
        }
    }
}
