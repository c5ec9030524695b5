using System;
using System.Windows;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Modules.ViewManagement.Views;

namespace SyvaVan.Client.Modules.ViewManagement.Interactivity
{
    /// <summary>
    /// Supplies the quantity-editing popup for a Confirmation interaction request, using
    /// ChildWindow when it is set and a new EditQuantityChildWindow otherwise.
    /// </summary>
    public sealed class EditQuantityChildWindowAction : PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof (ChildWindow),
                typeof (EditQuantityChildWindowAction), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the ChildWindow to show instead of the default one.
        /// </summary>
        public ChildWindow ChildWindow
        {
            get { return (ChildWindow) GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        /// <summary>
        /// Gets the ChildWindow for the confirmation and sets it as its DataContext.
        /// </summary>
        /// <returns>
        /// Returns a <see cref="ChildWindow"/>.
        /// </returns>
        protected override ChildWindow GetChildWindow(Notification notification)
        {
            // Only a Confirmation is accepted, because the window binds to it as its DataContext;
            // a plain Notification or null throws ArgumentException.
            Confirmation confirmation = notification as Confirmation;
            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            // A ChildWindow set here is reused on every request, while the default path builds a
            // fresh window each time.
            var window = ChildWindow ?? CreateDefaultWindow(confirmation);

            window.DataContext = confirmation;

            return window;
        }

        /// <summary>
        /// The notification argument is unused, so the default window gets its data only through
        /// the DataContext set by the caller.
        /// </summary>
        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new EditQuantityChildWindow();
        }
    }
}
