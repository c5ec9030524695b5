/*
 * View for editing a loan kit order, exported under a string contract; MEF sets its view model
 * through a write-only property, which becomes the DataContext the XAML binds to.
 */
namespace SyvaVan.Client.Modules.LoanKit.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    using SyvaVan.Client.Infrastructure.Views;
    using SyvaVan.Client.Modules.LoanKit.ViewModels;

    [Export("LoanKitOrderEditView")]
    public partial class LoanKitOrderEditView : UserControl
    {
        public LoanKitOrderEditView()
        {
            InitializeComponent();
        }

        #region ViewModel

        [Import]
        public ILoanKitOrderEditViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }

        #endregion
    }
}
