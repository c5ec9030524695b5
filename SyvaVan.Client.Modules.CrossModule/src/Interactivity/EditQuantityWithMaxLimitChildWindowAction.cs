/*
 * Supplies a quantity-editing popup for a Prism Confirmation whose Content holds an
 * EditQuantityParams. GetChildWindow picks the configured window or a new
 * EditQuantityWithMaxLimitChildWindow, binds the confirmation, and attaches a Closing check that
 * keeps the window open while a confirmed quantity exceeds its limit.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Windows.Controls;
using SyvaVan.Client.Infrastructure.Interactivity;

namespace SyvaVan.Client.Modules.CrossModule.Interactivity
{
    public sealed class EditQuantityWithMaxLimitChildWindowAction : PopupChildWindowActionBase
    {
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof(ChildWindow), typeof(EditQuantityWithMaxLimitChildWindow), null);

        public ChildWindow ChildWindow
        {
            get { return (ChildWindow)GetValue(ChildWindowProperty); }
            set { SetValue(ChildWindowProperty, value); }
        }

        protected override ChildWindow GetChildWindow(Notification notification)
        {
            var confirmation = notification as Confirmation;

            if (confirmation == null)
            {
                throw new ArgumentException("Expected a non-null confirmation");
            }

            var window = ChildWindow ?? CreateDefaultWindow(confirmation);

            window.DataContext = confirmation;

            // Cancelling Closing keeps the window open and clears Confirmed. With MaxQuantity 5, a
            // confirmed Quantity 7 is blocked and a confirmed Quantity 5 closes. A close that is
            // not confirmed passes whatever the value.
            window.Closing += (s, e) =>
            {
                var param = confirmation.Content as EditQuantityParams;
                if (confirmation.Confirmed && param.Quantity > param.MaxQuantity)
                {
                    e.Cancel = true;
                    confirmation.Confirmed = false;
                }
            };
            
            return window;
        }

        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new EditQuantityWithMaxLimitChildWindow();
        }
    }

    /// <summary>
    /// Content object for this dialog: the quantity being edited and the upper bound that the
    /// Closing check compares it against.
    /// </summary>
    public sealed class EditQuantityParams
    {
        public int MaxQuantity { get; set; }

        public int Quantity { get; set; }
    }
}
