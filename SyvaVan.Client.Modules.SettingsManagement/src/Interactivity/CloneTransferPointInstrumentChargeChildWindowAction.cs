/*
 * Supplies the popup child window for cloning transfer point instrument charges and blocks a
 * confirmed close until both types are chosen. GetChildWindow uses the ChildWindow property or
 * creates the default window, sets the confirmation as its data context, and attaches a Closing
 * handler that checks the CloneTransferPointInstrumentChargeParams content.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity;

namespace SyvaVan.Client.Modules.SettingsManagement.Interactivity
{    
    public class CloneTransferPointInstrumentChargeChildWindowAction : SyvaVan.Client.Infrastructure.Interactivity.PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
                            DependencyProperty.Register("ChildWindow", typeof(ChildWindow), typeof(CloneTransferPointInstrumentChargeChildWindowAction), null);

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
                // Only a Confirmation is accepted, because the closing check reads and resets
                // Confirmed.
                throw new ArgumentException("Expected a non-null confirmation");
            }

            ChildWindow popupChildWindow = this.ChildWindow ?? CreateDefaultWindow(confirmation);
            popupChildWindow.DataContext = confirmation;

            popupChildWindow.Closing += new EventHandler<CancelEventArgs>((s, e) =>
                {
                    var model = confirmation.Content as CloneTransferPointInstrumentChargeParams;
                    if (confirmation.Confirmed && model != null)
                    {
                        // Example: a source chosen but no destination cancels the close and clears
                        // Confirmed; a dismissed dialog closes normally.
                        if (model.SelectedSourceTypeId == null || model.SelectedDestinationTypeId == null)
                        {
                            e.Cancel = true;
                            confirmation.Confirmed = false;
                        }
                    }
                });

            return popupChildWindow;
        }


        /// <summary>
        /// The notification argument is not used.
        /// </summary>
        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new CloneTransferPointInstrumentChargeChildWindow();            
        }
    }
}
