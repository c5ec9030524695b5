/*
 * Supplies the popup child window for an add/edit transfer point instrument charge confirmation
 * and guards how it closes. GetChildWindow takes the window from the ChildWindow property or
 * creates the default one, binds it to the confirmation, and attaches a Closing handler. When the
 * user confirms, the handler checks the AddEditTransferPointInstrumentChargeParams content and
 * cancels the close, clearing Confirmed, if a required instrument type is missing or if the entry
 * duplicates an existing active record.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity;

namespace SyvaVan.Client.Modules.SettingsManagement.Interactivity
{    
    public class AddEditTransferPointInstrumentChargeChildWindowAction : SyvaVan.Client.Infrastructure.Interactivity.PopupChildWindowActionBase
    {
        /// <summary>
        /// Lets XAML supply a specific window; when it is null, GetChildWindow creates the default
        /// window instead.
        /// </summary>
        public static readonly DependencyProperty ChildWindowProperty =
                            DependencyProperty.Register("ChildWindow", typeof(ChildWindow), typeof(AddEditTransferPointInstrumentChargeChildWindowAction), null);

        public ChildWindow ChildWindow
        {
            get { return (ChildWindow)GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        protected override ChildWindow GetChildWindow(Notification notification)
        {
            Confirmation confirmation = notification as Confirmation;

            if (confirmation == null)
            {
                // Only a Confirmation is accepted, because the closing checks read and reset its
                // Confirmed flag.
                throw new ArgumentException("Expected a non-null confirmation");
            }

            ChildWindow popupChildWindow = this.ChildWindow ?? CreateDefaultWindow(confirmation);
            popupChildWindow.DataContext = confirmation;

            popupChildWindow.Closing += new EventHandler<CancelEventArgs>((s, e) =>
                {
                    var vm = confirmation.Content as AddEditTransferPointInstrumentChargeParams;
                    if (confirmation.Confirmed && vm != null)
                    {
                        // An instrument type is required only when the chosen pack item type
                        // equals the instrumentation type.
                        if (vm.PackItemInstumentationTypeId == vm.PackItemTypeId
                            && vm.InstrumentPackItemTypeId == null)
                        {
                            MessageBox.Show("Instrument Type Must Be Selected",
                                "Missing option", MessageBoxButton.OK, MessageBoxImage.Warning);
                            // Cancelling keeps the window open, and clearing Confirmed leaves the
                            // confirmation unaccepted until the input is corrected.
                            e.Cancel = true;
                            confirmation.Confirmed = false;
                            return;
                        }

                        // A duplicate shares pack item type, instrument type and quantity-from.
                        // Example: adding from 10 when an active record for the same pair already
                        // starts at 10 is blocked.
                        var exists = vm.ExistingActiveRecords.FirstOrDefault(x => x.PackItemTypeId == vm.PackItemTypeId
                            && x.InstrumentPackItemTypeId == vm.InstrumentPackItemTypeId
                            && x.From == vm.QuantityFrom);
                        if (exists != null)
                        {
                            // When editing, a match on the record being edited is allowed; only a
                            // different record with the same key blocks the close.
                            if (vm.IsAdd || (!vm.IsAdd && vm.SelectedRecordId != exists.Id))
                            {
                                MessageBox.Show("Record with selected 'Contents From' already exists",
                                    "Duplicate record", MessageBoxButton.OK, MessageBoxImage.Warning);
                                e.Cancel = true;
                                confirmation.Confirmed = false;
                            }
                        }                        
                    }
                });

            return popupChildWindow;
        }


        /// <summary>
        /// Ignores the notification and returns a new window instance.
        /// </summary>
        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new AddEditTransferPointInstrumentChargeChildWindow();            
        }
    }
}
