/*
 * Code-behind for a WPF user control exported to MEF by contract name; the imported view model is
 * set as DataContext so the XAML can bind to it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Transfer.ViewModels;

namespace SyvaVan.Client.Modules.Transfer.Views
{
    /// <summary>
    /// Interaction logic for TransferItemsInSSDView.xaml
    /// </summary>
    [Export("TransferItemsInSSDView")]
    public partial class TransferItemsInSSDView:UserControl
    {
        public TransferItemsInSSDView()
        {
            InitializeComponent();
        }

        [Import]
        public ITransferItemsInSSDViewModel ViewModel
        {
            // Write-only import; MEF supplies the value.
            set { DataContext = value; }
           
        }
    }
}
