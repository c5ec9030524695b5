/*
 * Code-behind for the supplier management screen, which loads its markup and binds to the view
 * model MEF imports.
 */
using System.ComponentModel.Composition;

using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("SupplierManagementView")]
    public partial class SupplierManagementView : UserControl
    {
        public SupplierManagementView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Write-only import; MEF's view model becomes the DataContext that drives all bindings.
        /// </summary>
        [Import]
        public ISupplierManagementViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
