/*
 * Provides the control exported as "PackItemHeaderMultiAddView". MEF composes it with its view
 * model, which the write-only property places in DataContext so the XAML bindings can resolve
 * against it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    [Export("PackItemHeaderMultiAddView")]
    public partial class PackItemHeaderMultiAddView : UserControl
    {
        public PackItemHeaderMultiAddView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackItemHeaderMultiAddViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
