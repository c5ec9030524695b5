/*
 * Supplies the print options dialog for a Prism interaction request by overriding GetChildWindow.
 * It hands back the window set through the ChildWindow property, or a new
 * DespatchPrintOptionChildWindow, after making the request's Confirmation its DataContext so the
 * dialog binds to that object.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.Despatch.Interactivity
{
    public sealed class DespatchPrintOptionChildWindowAction : PopupChildWindowActionBase
    {
        /// <summary>
        /// Identifies the <seealso cref="ChildWindow"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ChildWindowProperty = DependencyProperty.Register("ChildWindow", typeof(ChildWindow), typeof(DespatchPrintOptionChildWindowAction), null);

        /// <summary>
        /// Gets or sets the window to display.
        /// </summary>
        public ChildWindow ChildWindow
        {
            get { return (ChildWindow)GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        protected override ChildWindow GetChildWindow(Notification notification)
        {
            var confirmation = notification as Confirmation;

            // Because of the as-cast, a null notification and a non-Confirmation notification both
            // end in this exception.
            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            // A window assigned in XAML or code is shared across requests and gets its DataContext
            // overwritten; without one, each call creates a new window.
            var confirmationWindow = ChildWindow ?? CreateDefaultWindow(confirmation);
            confirmationWindow.DataContext = confirmation;

            return confirmationWindow;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new DespatchPrintOptionChildWindow();
        }
    }
}
