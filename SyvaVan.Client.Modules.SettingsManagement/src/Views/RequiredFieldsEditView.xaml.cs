/*
 * Code-behind for the required-fields edit screen; it loads its markup and binds to the view model
 * MEF imports.
 */
using System.ComponentModel.Composition;

using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("RequiredFieldsEditView")]
    public partial class RequiredFieldsEditView : UserControl
    {
        public RequiredFieldsEditView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Write-only import; the injected view model becomes the DataContext used by every
        /// binding.
        /// </summary>
        [Import]
        public IRequiredFieldsEditViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
