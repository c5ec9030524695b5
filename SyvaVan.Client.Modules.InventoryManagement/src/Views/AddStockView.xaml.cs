/*
 * Provides the control exported as "AddStockView". It has no logic of its own: MEF sets the
 * imported view model as the DataContext used by its XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    [Export("AddStockView")]
    public partial class AddStockView : UserControl
    {
        public AddStockView()
        {
            InitializeComponent();
        }

        [Import]
        public IAddStockViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
