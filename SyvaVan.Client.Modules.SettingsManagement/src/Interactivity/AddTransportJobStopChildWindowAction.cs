/*
 * Supplies the popup child window for adding a transport job stop and blocks a confirmed close
 * when the stop input is incomplete. GetChildWindow uses the ChildWindow property or creates the
 * default window, sets the confirmation as data context, and attaches a Closing handler that
 * checks the AddTransportJobStopParams content.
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
    public class AddTransportJobStopChildWindowAction : SyvaVan.Client.Infrastructure.Interactivity.PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
                            DependencyProperty.Register("ChildWindow", typeof(ChildWindow), typeof(AddTransportJobStopChildWindowAction), null);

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
                    var model = confirmation.Content as AddTransportJobStopParams;
                    if (confirmation.Confirmed && model != null)
                    {
                        // Example: a selected point with ETA 5 and duration 0 fails, so the window
                        // stays open with Confirmed false; ETA 5 and duration 3 closes.
                        if (model.SelectedTransferPoint == null || model.ETAinMins < 1 || model.DurationMins < 1)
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
            return new AddTransportJobStopChildWindow();            
        }
    }
}
