/*
 * Provides the control exported under "PackItemHeaderFilterView". Its only member besides the
 * constructor is an import setter that hands the composed view model to DataContext for the
 * markup's bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    [Export("PackItemHeaderFilterView")]
    public partial class PackItemHeaderFilterView : UserControl
    {
        public PackItemHeaderFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackItemHeaderFilterViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
