/*
 * Provides the control exported under the contract "AlertViewNextCylesView", with the name spelled
 * as written. MEF injects its view model, which becomes the DataContext for the markup's bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    [Export("AlertViewNextCylesView")]
    public partial class AlertViewNextCylesView : UserControl
    {
        public AlertViewNextCylesView()
        {
            InitializeComponent();
        }

        [Import]
        public IAlertViewNextCylesViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
