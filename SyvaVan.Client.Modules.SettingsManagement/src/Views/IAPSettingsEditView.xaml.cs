/*
 * Code-behind for the IAP settings edit screen: after loading its markup it adjusts the detail
 * tabs' sizing, and takes its view model from MEF as the data context.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("IAPSettingsEditView")]
    public partial class IAPSettingsEditView : UserControl
    {
        public IAPSettingsEditView()
        {
            this.InitializeComponent();
            // tabDetails exists only once InitializeComponent has loaded the markup, so this call
            // must come after it.
            this.tabDetails.FixTabItemSizes();
        }

        /// <summary>
        /// Write-only import: MEF sets it once, and the value only becomes the DataContext that
        /// bindings use.
        /// </summary>
        [Import]
        public IIAPSettingsEditViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
