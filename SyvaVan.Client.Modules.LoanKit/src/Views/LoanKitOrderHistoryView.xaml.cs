using System.Windows.Controls;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Client.Modules.LoanKit.ViewModels;
using SyvaVan.Client.Infrastructure.Views;
using System.ComponentModel.Composition;

namespace SyvaVan.Client.Modules.LoanKit.Views
{
    /// <summary>
    ///     A view used for viewing the order history of a LoanKit.
    /// </summary>
    [Export("LoanKitOrderHistoryView")]
    public partial class LoanKitOrderHistoryView : UserControl
    {
        /// <summary>
        ///     Constructor. Initialises the component.
        /// </summary>
        public LoanKitOrderHistoryView()
        {
            // Loads the XAML; the view model is assigned later through the import below.
            InitializeComponent();
        }

        /// <summary>
        /// Set-only import: MEF supplies the view model once, and it becomes the DataContext every
        /// binding in the XAML reads from.
        /// </summary>
        [Import]
        public ILoanKitOrderHistoryViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
