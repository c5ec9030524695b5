using System;
using Microsoft.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Interactivity;
using System.Windows;


namespace SyvaVan.Client.Modules.Despatch.Interactivity
{
    /// <summary>
    /// An action that displays an instance of a <see cref="ChildWindow"/>.
    /// </summary>
    public sealed class ScanTrolleyChildWindowAction : PopupChildWindowActionBase
    {
        /// <summary>
        /// Identifies the <see cref="ChildWindow"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ChildWindowProperty = DependencyProperty.Register("ChildWindow", typeof(ChildWindow), typeof(ScanTrolleyChildWindowAction), null);

        /// <summary>
        /// Gets or sets the view that will be displayed as a <see cref="ChildWindow"/>.
        /// When this property is <see langword="null"/>, this action will construct an instance
        /// of <see cref="ScanTrolleyChildWindow"/>.
        /// </summary>
        public ChildWindow ChildWindow
        {
            get { return (ChildWindow)GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        /// <summary>
        /// Called by the base action to obtain the window to show; the notification must be a
        /// Confirmation, so a plain Notification raised on this request throws.
        /// </summary>
        protected override ChildWindow GetChildWindow(Notification notification)
        {
            Confirmation castNotification = notification as Confirmation;
            if (castNotification == null)
            {
                throw new System.ArgumentException("Expected a non-null confirmation");
            }

            // An assigned ChildWindow is reused on every request and its DataContext is
            // overwritten, so two open requests would share one window.
            ChildWindow window = ChildWindow ?? CreateDefaultWindow(castNotification);
            window.DataContext = castNotification;
            return window;
        }

        /// <summary>
        /// The notification is not used; every call returns a fresh window with no state kept
        /// between requests.
        /// </summary>
        private ChildWindow CreateDefaultWindow(Notification notification)
        {

            return new ScanTrolleyChildWindow();
        }
    }

}
