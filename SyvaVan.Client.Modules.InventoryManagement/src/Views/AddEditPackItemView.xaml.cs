/*
 * Provides the control exported under "AddEditPackItemView". MEF imports its view model and
 * assigns it straight to DataContext, so every binding in the markup resolves against it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    [Export("AddEditPackItemView")]
    public partial class AddEditPackItemView : UserControl
    {
        public AddEditPackItemView()
        {
            InitializeComponent();
        }

        [Import]
        public IAddEditPackItemViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
