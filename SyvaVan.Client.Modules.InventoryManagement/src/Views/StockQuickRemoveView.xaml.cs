/*
 * Provides the control exported as "StockQuickRemoveView". MEF imports its view model and assigns
 * it to DataContext, so the XAML's bindings, including those of any checkbox, resolve against that
 * object.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    [Export("StockQuickRemoveView")]
    public partial class StockQuickRemoveView : UserControl
    {
        public StockQuickRemoveView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockQuickRemoveViewModel ViewModel
        {
            set { this.DataContext = value; }
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
        }
    }
}
