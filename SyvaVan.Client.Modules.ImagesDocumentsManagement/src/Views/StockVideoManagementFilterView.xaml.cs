/*
 * Hosts the stock video management filter screen, exported by string contract name and bound to a
 * view model that MEF injects.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
    /// <summary>
    /// Interaction logic for StockVideoManagementFilterView.xaml
    /// </summary>
    [Export("StockVideoManagementFilterView")]
    public partial class StockVideoManagementFilterView : UserControl
    {
        public StockVideoManagementFilterView()
        {
            InitializeComponent();
        }
        [Import]
        public IStockVideoManagementFilterViewModel ViewModel
        {
            // Set by MEF after the constructor has loaded the XAML, so bindings attach to the
            // injected view model.
            set { DataContext = value; }
        }
    }
}
