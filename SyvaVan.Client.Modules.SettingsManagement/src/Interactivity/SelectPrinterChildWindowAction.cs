/*
 * Supplies the popup child window for choosing a printer. GetChildWindow uses the ChildWindow
 * property or creates a new SelectPrinterChildWindow, then sets the confirmation as its data
 * context. Unlike the other dialog actions here, it attaches no Closing handler, so no check in
 * this class blocks a confirmed close.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity;

namespace SyvaVan.Client.Modules.SettingsManagement.Interactivity
{    
    public class SelectPrinterChildWindowAction : SyvaVan.Client.Infrastructure.Interactivity.PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
                            DependencyProperty.Register("ChildWindow", typeof(ChildWindow), typeof(SelectPrinterChildWindowAction), null);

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
                // Non-Confirmation notifications are rejected, matching the other dialog actions.
                throw new ArgumentException("Expected a non-null confirmation");
            }

            ChildWindow popupChildWindow = this.ChildWindow ?? CreateDefaultWindow(confirmation);
            popupChildWindow.DataContext = confirmation;

            return popupChildWindow;
        }


        /// <summary>
        /// The notification argument is not used.
        /// </summary>
        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new SelectPrinterChildWindow();            
        }
    }
}
