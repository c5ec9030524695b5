using System;
using System.Windows;
using Microsoft.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.LoanKit.Interactivity
{
    /// <summary>
    /// Defines an <see cref="TriggerAction"/> which shows a <see cref="ChildWindow"/> and
    /// returns a result with a <see cref="Confirmation"/> object.
    /// </summary>
    public sealed class PrintQuantityChildWindowAction : PopupChildWindowActionBase
    {
        #region Properties
        /// <summary>
        /// Identifies the <see ref="ChildWindow" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow",
            typeof(ChildWindow),
            typeof(PrintQuantityChildWindowAction),
            null);

        /// <summary>
        /// Optional preset window; when null, a new PrintQuantityChildWindow is built on each call.
        /// </summary>
        public ChildWindow ChildWindow
        {
            get { return (ChildWindow)this.GetValue(ChildWindowProperty); }
            set { this.SetValue(ChildWindowProperty, value); }
        }
        #endregion

        #region PopupChildWindowActionBase overrides
        /// <summary>
        /// Throws when the notification is not a Confirmation; the quantity is not checked here, so
        /// callers must check it.
        /// </summary>
        protected override ChildWindow GetChildWindow(Notification notification)
        {
            Confirmation confirmation = notification as Confirmation;
            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            ChildWindow childWindow = this.ChildWindow ?? this.CreateDefaultWindow(confirmation);
            childWindow.DataContext = confirmation;

            return childWindow;
        }
        #endregion

        /// <summary>
        /// Creates a default <see cref="ChildWindow"/>.
        /// </summary>
        /// <returns>A default <see cref="ChildWindow"/></returns>
        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            var childWindow = new PrintQuantityChildWindow();
            return childWindow;
        }
    }
}
