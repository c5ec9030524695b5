/*
 * Holds two popup actions for Prism interaction requests that differ only in their default window:
 * PrintSelectChildWindowAction falls back to PrintSelectChildWindow, and
 * PrintTestChildWindowAction falls back to PrintTestChildWindow. In each, GetChildWindow requires
 * a Confirmation, prefers the ChildWindow dependency property when XAML sets it, and assigns the
 * confirmation as the DataContext so the window binds to it. Each class registers its own
 * ChildWindowProperty owned by its own type, so the two properties are independent of each other.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.InventoryManagement.Interactivity
{
    public sealed class PrintSelectChildWindowAction : PopupChildWindowActionBase
    {

        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof(ChildWindow), typeof(PrintSelectChildWindowAction), new PropertyMetadata(null));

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
            // A notification that is not a Confirmation throws ArgumentException rather than
            // showing a window with nothing to bind.
            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            // A configured window is reused for every request; otherwise a new one is created on
            // each call.
            ChildWindow window = ChildWindow ?? CreateDefaultWindow(confirmation);
            window.DataContext = confirmation;
            return window;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new PrintSelectChildWindow();
        }
    }


    /// <summary>
    /// Follows the same flow as PrintSelectChildWindowAction; only the type of the fallback window
    /// differs.
    /// </summary>
    public sealed class PrintTestChildWindowAction : PopupChildWindowActionBase
    {

        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof(ChildWindow), typeof(PrintTestChildWindowAction), new PropertyMetadata(null));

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
            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            // Falls back to a fresh PrintTestChildWindow when ChildWindow is null.
            ChildWindow window = ChildWindow ?? CreateDefaultWindow(confirmation);
            window.DataContext = confirmation;
            return window;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new PrintTestChildWindow();
        }
    }
}
