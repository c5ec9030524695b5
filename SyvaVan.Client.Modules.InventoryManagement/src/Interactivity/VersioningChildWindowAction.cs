/*
 * Opens a window for a VersionConfirmation and will not let it close as confirmed while the
 * version details are invalid. GetChildWindow takes the ChildWindow property or a new
 * VersioningChildWindow, binds the confirmation as the DataContext, and hooks Closing. If the user
 * confirmed but the confirmation's Content is a VersioningViewModel whose IsValid is false, the
 * close is cancelled and Confirmed is reset, so the requester never receives an accepted but
 * invalid change.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Interactivity
{
    public sealed class VersioningChildWindowAction : PopupChildWindowActionBase
    {
public static readonly DependencyProperty ChildWindowProperty =
             DependencyProperty.Register("ChildWindow", typeof(ChildWindow), typeof(VersioningChildWindowAction), new PropertyMetadata(null));
        /// <summary> 
        /// View to display at a modal window. Accepts null.
        /// </summary> 
        public ChildWindow ChildWindow
        {
            get
            {
                return (ChildWindow)GetValue(ChildWindowProperty);
            }
            set
            {
                SetValue(ChildWindowProperty, value);
            }
        }
        /// <summary> 
        /// override to provide your own child window
        /// </summary>
        protected override ChildWindow GetChildWindow(Notification notification)
        {
// Only a VersionConfirmation is accepted; a plain Confirmation or Notification throws.
var confirmation = notification as Infrastructure.Interactivity.VersionConfirmation;
             if (confirmation == null)
              {
                 throw new ArgumentException("Expected a non-null confirmation");
              }

             var window = ChildWindow ?? CreateDefaultWindow(confirmation);

             window.DataContext = confirmation;


             // The handler closes over this confirmation, so it reads Confirmed as it stands at
             // the moment closing starts.
             window.Closing += (s,e) =>
             {
                 if (confirmation.Confirmed)
                 {
// Content of any other type, or null Content, skips the check and lets the window close.
var vm = ((Notification)confirmation).Content as VersioningViewModel;
                     if (vm != null)
                     {
                         if (!vm.IsValid)
                         {
                             // Cancel closing the window
                              e.Cancel = true;
                             // Cancel returning a true or confirmed response to the InteractionRequest call
                               confirmation.Confirmed = false;
                         }
                     }

                 }
             };



return window;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new VersioningChildWindow();
        }
    }
}
