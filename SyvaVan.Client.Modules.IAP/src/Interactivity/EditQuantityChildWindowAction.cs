/*
 * Supplies the quantity-edit popup for an interaction request and demands a reason before a
 * confirmed close. GetChildWindow takes only a Confirmation, uses the assigned ChildWindow or a
 * new EditQuantityChildWindow, and binds the confirmation as data context. It then hooks Closing
 * so that the Reason in the EditQuantityParams content is checked whenever the user closes with
 * Confirmed set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using SyvaVan.Client.Infrastructure.Interactivity;
using SyvaVan.Client.Modules.IAP.ViewModels;

namespace SyvaVan.Client.Modules.IAP.Interactivity
{
    public sealed class EditQuantityChildWindowAction : PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof(ChildWindow),
                                        typeof(EditQuantityChildWindowAction), new PropertyMetadata(null));

        public ChildWindow ChildWindow
        {
            get { return (ChildWindow)GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        protected override ChildWindow GetChildWindow(Notification notification)
        {
            var context = notification as Confirmation;
            if (context == null) { throw new ArgumentException("Expected a non-null confirmation"); }
            var confirmationChildWindow = ChildWindow ?? CreateDefaultWindow(context);
            confirmationChildWindow.DataContext = context;
            // Runs on every close attempt; an unconfirmed close skips the check and proceeds.
            confirmationChildWindow.Closing += (s, e) =>
                                              {
                                                  var p = context.Content as EditQuantityParams;
                                                  if (context.Confirmed)
                                                  {
                                                      // Example: a Reason of "   " or one of 151
                                                      // characters blocks the close; 1 to 150 characters
                                                      // with any non-blank one let it finish.
                                                      if (string.IsNullOrWhiteSpace(p.Reason) || p.Reason.Length > 150)
                                                      {
                                                          e.Cancel = true;
                                                          // Clearing Confirmed keeps the window open in an
                                                          // unconfirmed state, so confirmation must be set
                                                          // again before the next close is checked.
                                                          context.Confirmed = false;
                                                      }
                                                  }
                                              };
            return confirmationChildWindow;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new EditQuantityChildWindow();
        }
    }
}
