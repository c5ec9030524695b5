/*
 * A Prism interaction-request action that shows a ChildWindow for a Confirmation notification.
 * PopupChildWindowActionBase calls GetChildWindow, which uses the ChildWindow set on the action or
 * else a new AddSymbolChildWindow. It then binds the confirmation as that window's DataContext.
 */
using System;
using System.Windows;
using Microsoft.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace SyvaVan.Client.Modules.StockManagement.Interactivity
{
    /// <summary>
    /// The AddSymbolChildWindowAction class.
    /// </summary>
    public class AddSymbolChildWindowAction : Infrastructure.Interactivity.PopupChildWindowActionBase
    {
        /// <summary>
        /// The type of ChildWindow to display.
        /// </summary>
        public ChildWindow ChildWindow
        {
            // ChildWindow is backed by a dependency property so it can be set from XAML.
            get { return (ChildWindow)GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        /// <summary>
        /// The ChildWindowProperty dependency property.
        /// </summary>
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof(ChildWindow), typeof(AddSymbolChildWindowAction), null);

        /// <summary>
        /// GetChildWindow.
        /// </summary>
        /// <param name="notification"></param>
        /// <returns></returns>
        protected override ChildWindow GetChildWindow(Notification notification)
        {
            var confirmation = notification as Confirmation;
            // Any notification that is not a Confirmation, including null, is rejected.
            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            // A window set through the ChildWindow property is reused on every request, while the
            // fallback builds a new window each time.
            var win = ChildWindow ?? CreateDefaultWindow(confirmation);
            // Setting the DataContext lets the window's bindings read and change the confirmation
            // that the requester gets back.
            win.DataContext = confirmation;
            return win;
        }

        /// <summary>
        /// CreateDefaultWindow.
        /// </summary>
        /// <param name="notification"></param>
        /// <returns></returns>
        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            // Always returns a fresh AddSymbolChildWindow.
            return new AddSymbolChildWindow();
        }
    }
}
