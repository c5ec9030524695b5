/*
 * Code-behind for the transfer point filter panel, which loads its markup and takes its view model
 * from MEF as the data context.
 */
using System.ComponentModel.Composition;

using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("TransferPointFilterView")]
    public partial class TransferPointFilterView : UserControl
    {
        public TransferPointFilterView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Write-only import; MEF supplies the view model, which the markup reads through
        /// DataContext.
        /// </summary>
        [Import]
        public ITransferPointFilterViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
