/*
 * Code-behind for the transfer point add/edit screen: it loads its markup, adjusts the detail
 * tabs' sizing and binds to the view model MEF imports.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("TransferPointAddEditView")]
    public partial class TransferPointAddEditView : UserControl
    {
        public TransferPointAddEditView()
        {
            this.InitializeComponent();
            // tabDetails is created by InitializeComponent, so this sizing call has to follow it.
            this.tabDetails.FixTabItemSizes();
        }

        /// <summary>
        /// Write-only import; the injected view model becomes the DataContext for bindings.
        /// </summary>
        [Import]
        public ITransferPointAddEditViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
