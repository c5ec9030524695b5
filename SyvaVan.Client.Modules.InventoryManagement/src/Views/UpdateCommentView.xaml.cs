/*
 * Provides the control exported as "UpdateCommentView". MEF injects its view model, which the
 * setter-only property assigns to DataContext so the markup's bindings have a source.
 */
using System.Windows.Controls;

using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    [Export("UpdateCommentView")]
    public partial class UpdateCommentView : UserControl
    {
        public UpdateCommentView()
        {
            InitializeComponent();
        }

        [Import]
        public IUpdateCommentViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
