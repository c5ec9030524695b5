/*
 * Code-behind for the supplier add/edit screen, which loads its markup and takes its view model
 * from MEF as data context.
 */
using System.ComponentModel.Composition;

using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("SupplierAddEditView")]
    public partial class SupplierAddEditView : UserControl
    {
        public SupplierAddEditView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Write-only import; the injected view model becomes the DataContext used by the bindings.
        /// </summary>
        [Import]
        public ISupplierAddEditViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
