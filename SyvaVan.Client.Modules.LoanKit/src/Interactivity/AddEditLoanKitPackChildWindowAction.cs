/*
 * Supplies the add/edit pack popup to PopupChildWindowActionBase, which calls GetChildWindow with
 * the notification raised by an interaction request. The window comes from the bindable
 * ChildWindow property or, when that is null, from a new AddEditLoanKitPackChildWindow, and the
 * Confirmation becomes its DataContext. A Closing handler keeps the window open while the user
 * confirms with a blank description.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Microsoft.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Modules.LoanKit.Models;

namespace SyvaVan.Client.Modules.LoanKit.Interactivity
{
    /// <summary>
    /// Defines an <see cref="TriggerAction"/> which shows a <see cref="ChildWindow"/> and
    /// returns a result with a <see cref="Confirmation"/> object.
    /// </summary>
    public sealed class AddEditLoanKitPackChildWindowAction : PopupChildWindowActionBase
    {
        #region Properties
        /// <summary>
        /// Identifies the <see ref="ChildWindow" /> dependency property.
        /// </summary>
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow",
            typeof(ChildWindow),
            typeof(AddEditLoanKitPackChildWindowAction),
            null);

        public ChildWindow ChildWindow
        {
            get { return (ChildWindow)this.GetValue(ChildWindowProperty); }
            set { this.SetValue(ChildWindowProperty, value); }
        }
        #endregion

        #region PopupChildWindowActionBase overrides
        protected override ChildWindow GetChildWindow(Notification notification)
        {
            Confirmation confirmation = notification as Confirmation;
            // Only a Confirmation is accepted; a plain Notification or a null one fails with
            // ArgumentException before any window is made.
            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            // A window set through the ChildWindow property is returned each time, while the
            // fallback builds a fresh default window on every call.
            ChildWindow childWindow = this.ChildWindow ?? this.CreateDefaultWindow(confirmation);
            childWindow.DataContext = confirmation;
            // Example: with Confirmed true and Description "  ", the close is cancelled and
            // Confirmed is reset to false, so the dialog stays open; an unconfirmed close always
            // goes through.
            childWindow.Closing += (s, e) =>
            {
                var data = confirmation.Content as AddEditLoanKitPackData;

                if (confirmation.Confirmed && string.IsNullOrWhiteSpace(data.Description))
                {
                    e.Cancel = true;
                    confirmation.Confirmed = false;
                }
            };

            return childWindow;
        }
        #endregion

        /// <summary>
        /// Creates a default <see cref="ChildWindow"/>.
        /// </summary>
        /// <returns>A default <see cref="ChildWindow"/></returns>
        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            var childWindow = new AddEditLoanKitPackChildWindow();
            return childWindow;
        } 
    }
}
