/*
 * View for adding a loan kit order, exported under a string contract with the default creation
 * policy; MEF injects the view model through a write-only property that sets the DataContext for
 * the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Infrastructure.Views;
using SyvaVan.Client.Modules.LoanKit.ViewModels;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Modules.LoanKit.Views
{
    [Export("LoanKitOrderAddView")]
    public partial class LoanKitOrderAddView : UserControl
    {
        public LoanKitOrderAddView()
        {
            InitializeComponent();
        }

        #region ViewModel

        [Import]
        public ILoanKitOrderAddViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }

        #endregion
    }
}
