/*
 * Filter view exported under a string contract; MEF sets its write-only view model property after
 * construction, and that value becomes the DataContext the XAML binds against.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Infrastructure.Views;
using SyvaVan.Client.Modules.LoanKit.ViewModels;

namespace SyvaVan.Client.Modules.LoanKit.Views
{
    [Export("LoanKitModuleFilterView")]
    public partial class LoanKitModuleFilterView : UserControl
    {
        public LoanKitModuleFilterView()
        {
            InitializeComponent();
        }
        [Import]
        public ILoanKitModuleFilterViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
