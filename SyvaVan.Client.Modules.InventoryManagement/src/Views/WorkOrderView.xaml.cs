/*
 * Code-behind for the work order screen; MEF injects the view model through the write-only
 * ViewModel property, which only sets the DataContext that the XAML bindings use.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    /// <summary>
    /// Interaction logic for WorkOrderView.xaml
    /// </summary>
    [Export("WorkOrderView")]
    public partial class WorkOrderView : UserControl
    {
        [Import]
        public IWorkOrderViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }

        public WorkOrderView()
        {
            InitializeComponent();
        }
    }
}
