/*
 * Supplies the popup that a Prism interaction request shows for choosing a stock rejection reason,
 * and checks the entry before the popup may close. GetChildWindow requires a Confirmation and uses
 * the ChildWindow property's window or a new StockRejectReasonChildWindow. It sets the
 * confirmation as DataContext and attaches a Closing handler. That handler reads the notification
 * content as StockReceiveIssueStockViewModel.StockRejectReasonParams and blocks a confirmed close
 * while that content reports itself invalid.
 */
namespace SyvaVan.Client.Modules.Stock.Interactivity
{
    #region Using Directives

    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using Microsoft.Windows.Controls;
    using SyvaVan.Client.Infrastructure.Interactivity;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Modules.Stock.ViewModels;

    #endregion

    public partial class StockRejectReasonChildWindow : ChildWindow
    {
        public StockRejectReasonChildWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// With a null default, no template applies until XAML or code sets one.
        /// </summary>
        public static readonly DependencyProperty ConfirmationTemplateProperty =
              DependencyProperty.Register(
              "ConfirmationTemplate",
                typeof(DataTemplate),
                typeof(StockRejectReasonChildWindow),
                // Set the default DataTemplate.
                new PropertyMetadata(null)
            );
    }

    public sealed class StockRejectReasonChildWindowAction : PopupChildWindowActionBase
    {
        // Using a DependencyProperty as the backing store for ChildWindow.
        public static readonly DependencyProperty ChildWindowProperty =
            DependencyProperty.Register("ChildWindow", typeof(ChildWindow), typeof(StockRejectReasonChildWindowAction), new PropertyMetadata(null));

        public ChildWindow ChildWindow
        {
            get => (ChildWindow)GetValue(ChildWindowProperty);
            set => SetValue(ChildWindowProperty, value);
        }

        protected override ChildWindow GetChildWindow(Notification notification)
        {
            var confirmation = notification as Confirmation;
            if (confirmation == null)
            {
                throw new System.ArgumentException("Expected a non-null confirmation");
            }

            // A window set through ChildWindow is reused. Without one, each call builds a new
            // StockRejectReasonChildWindow.
            var window = ChildWindow ?? CreateDefaultWindow(confirmation);

            window.DataContext = confirmation; // An easy way to bind the window to the view model - other methods could be employed here instead.

            // The check applies only to a confirmed close. Cancelling, or content that is null or
            // of another type, lets the window close unchecked.
            window.Closing += (s, e) =>
            {
                //get the current param
                var stockRejectReasonParams = (notification.Content as StockReceiveIssueStockViewModel.StockRejectReasonParams);

                //validate
                if (confirmation.Confirmed && stockRejectReasonParams != null && !stockRejectReasonParams.IsValid)
                {
                    // Cancelling the close keeps the window open. Confirmed is reset to false so
                    // that it does not stay true while the user is still editing the invalid
                    // entry.
                    e.Cancel = true;
                    confirmation.Confirmed = false;
                }
            };

            return window;
        }


        private ChildWindow CreateDefaultWindow(Notification notification)
        {
            return new StockRejectReasonChildWindow();
        }
    }
}
