/*
 * Supplies the dialog that a Prism interaction request shows for adding a loan kit requirement.
 * GetChildWindow takes the raised Confirmation and uses the window set through the ChildWindow
 * dependency property, or else a new AddLoanKitRequirementChildWindow. It makes the confirmation
 * the window's DataContext, so the dialog works on the AddLoanKitRequirementData held in its
 * Content. A Closing handler then stops a confirmed close while the description is empty or
 * whitespace, so the window stays open for input.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Modules.BookingsManagement.Models;

namespace SyvaVan.Client.Modules.BookingsManagement.Interactivity
{
    public sealed class AddLoanKitRequirementChildWindowAction : PopupChildWindowActionBase
    {
        #region ChildWindow Dependency Property

        /// <summary>
        /// Lets XAML supply a ready-made window. When it is left null, GetChildWindow creates a
        /// fresh default window for each request.
        /// </summary>
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow",
                                        typeof(ChildWindow),
                                        typeof(AddLoanKitRequirementChildWindowAction),
                                        new PropertyMetadata(null));

        public ChildWindow ChildWindow
        {
            get { return (ChildWindow)this.GetValue(ChildWindowProperty); }
            set { this.SetValue(ChildWindowProperty, value); }
        }

        #endregion

        #region Override Method

        /// <summary>
        /// Returns the child window for a confirmation,
        /// which is kept open while no description is entered
        /// </summary>
        protected override ChildWindow GetChildWindow(Notification notification)
        {
            var confirmation = notification as Confirmation;

            if (confirmation == null)
            {
                // Any notification that is not a Confirmation, including null, is rejected,
                // because the closing rule depends on Confirmed and on the Content.
                throw new ArgumentException("Expected a non-null confirmation");
            }

            // The window set through the property takes precedence over the default one.
            var window = ChildWindow ?? CreateDefaultWindow(confirmation);

            window.DataContext = confirmation;

            window.Closing += (s, e) =>
            {                
                // Read when the window closes, not when it opens, so the check sees whatever
                // description the user typed.
                var notificationContent = confirmation.Content as AddLoanKitRequirementData;

                // Prevent closing the dialog if no value is specified in the textbox
                if (confirmation.Confirmed && string.IsNullOrWhiteSpace(notificationContent.Description))
                {
                    e.Cancel = true;
                    // Resetting Confirmed means that, while the window stays open, the
                    // confirmation does not report true with a blank description. Text made only
                    // of spaces also takes this branch.
                    confirmation.Confirmed = false;
                }
            };
            return window;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new AddLoanKitRequirementChildWindow();
        }
        #endregion
    }
}
