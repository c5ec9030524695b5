/*
 * Supplies the popup child window for adding a transport job break and refuses a confirmed close
 * when the break duration is below one. GetChildWindow takes the configured ChildWindow or creates
 * the default one, sets the confirmation as its data context, and attaches a Closing handler that
 * checks the AddTransportJobBreakParams content.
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
    public class AddTransportJobBreakChildWindowAction : SyvaVan.Client.Infrastructure.Interactivity.PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
                            DependencyProperty.Register("ChildWindow", typeof(ChildWindow), typeof(AddTransportJobBreakChildWindowAction), null);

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
                // Only a Confirmation is accepted, because the closing check relies on its
                // Confirmed flag.
                throw new ArgumentException("Expected a non-null confirmation");
            }

            ChildWindow popupChildWindow = this.ChildWindow ?? CreateDefaultWindow(confirmation);
            popupChildWindow.DataContext = confirmation;

            popupChildWindow.Closing += new EventHandler<CancelEventArgs>((s, e) =>
                {
                    var model = confirmation.Content as AddTransportJobBreakParams;
                    // Example: Duration 0 with Confirmed true cancels the close and clears
                    // Confirmed; a dismissed dialog or other content closes normally.
                    if (confirmation.Confirmed && model != null && model.Duration < 1)
                    {
                        e.Cancel = true;
                        confirmation.Confirmed = false;
                    }
                });

            return popupChildWindow;
        }


        /// <summary>
        /// The notification argument is not used.
        /// </summary>
        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new AddTransportJobBreakChildWindow();            
        }
    }
}
