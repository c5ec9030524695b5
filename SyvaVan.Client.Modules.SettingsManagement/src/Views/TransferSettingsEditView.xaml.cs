/*
 * Editor for transfer settings, exported to MEF by contract name; composition sets the imported
 * view model as data context, which the property cannot return.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("TransferSettingsEditView")]
    public partial class TransferSettingsEditView : UserControl
    {
        public TransferSettingsEditView()
        {
            this.InitializeComponent();
        }

        [Import]
        public ITransferSettingsEditViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
