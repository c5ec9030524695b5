/*
 * Provides the control exported as "PackItemBatchAddView". MEF satisfies the import by passing the
 * view model to a write-only property, which stores it as the DataContext for XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    [Export("PackItemBatchAddView")]
    public partial class PackItemBatchAddView : UserControl
    {
        public PackItemBatchAddView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackItemBatchAddViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
