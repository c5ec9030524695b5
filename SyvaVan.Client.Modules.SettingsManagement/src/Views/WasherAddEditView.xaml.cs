/*
 * Code-behind for the washer add/edit screen, which loads its markup and binds to the view model
 * MEF imports.
 */
using System.ComponentModel.Composition;

using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("WasherAddEditView")]
    public partial class WasherAddEditView : UserControl
    {
        public WasherAddEditView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Write-only import; the injected view model becomes the DataContext for bindings.
        /// </summary>
        [Import]
        public IWasherAddEditViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
