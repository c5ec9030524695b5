/*
 * Provides the control exported under "DuplicateInventoryPatientListView". Composition assigns the
 * imported view model through a setter-only property, making it the DataContext for every binding
 * in the markup, and the view holds no other state.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    [Export("DuplicateInventoryPatientListView")]
    public partial class DuplicateInventoryPatientListView : UserControl
    {
        public DuplicateInventoryPatientListView()
        {
            InitializeComponent();
        }

        [Import]
        public IDuplicateInventoryPatientListViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
