/*
 * Code-behind for the cost adjustment add screen; MEF injects the view model through the
 * write-only ViewModel property, which only sets the DataContext the XAML binds to.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    /// <summary>
    /// Interaction logic for CostAdjustmentAddView.xaml
    /// </summary>
    [Export("CostAdjustmentAddView")]
    public partial class CostAdjustmentAddView : UserControl
    {
        [Import]
        public ICostAdjustmentAddViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }

        public CostAdjustmentAddView()
        {
            InitializeComponent();
        }
    }
}
