/*
 * Provides the control exported under "UpdateCommentFilterView". Composition supplies its view
 * model through a write-only property, and that object becomes the DataContext for all of the
 * view's bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    [Export("UpdateCommentFilterView")]
    public partial class UpdateCommentFilterView : UserControl
    {
        public UpdateCommentFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IUpdateCommentFilterViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
