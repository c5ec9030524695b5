/*
 * Provides the control exported under the contract name "AddEditAlertView". MEF injects its view
 * model through a write-only property, which becomes the DataContext for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    [Export("AddEditAlertView")]
    public partial class AddEditAlertView : UserControl
    {
        public AddEditAlertView()
        {
            InitializeComponent();
        }

        [Import]
        public IAddEditAlertViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
