/*
 * Approval view exported under a string contract, with one new instance per import; MEF sets its
 * view model, which is stored as the DataContext for the XAML bindings.
 */
namespace SyvaVan.Client.Modules.LoanKit.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    using SyvaVan.Client.Infrastructure.Views;
    using SyvaVan.Client.Modules.LoanKit.ViewModels;

    [Export("ApproveLoanKitView"), PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ApproveLoanKitView : UserControl
    {
        public ApproveLoanKitView()
        {
            this.InitializeComponent();
            // Must come after InitializeComponent, which assigns the named grid field.
            ItemContentsDataGrid.UnselectAllCells();
        }

        [Import]
        public IApproveLoanKitViewModel ViewModel
        {
            get { return (IApproveLoanKitViewModel)this.DataContext; }

            set { this.DataContext = value; }
        }
    }
}
