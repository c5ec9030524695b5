/*
 * Code-behind for a WPF user control exported to MEF by contract name, with no logic except making
 * the imported view model the DataContext for binding.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Transfer.ViewModels;

namespace SyvaVan.Client.Modules.Transfer.Views
{
    /// <summary>
    /// Interaction logic for TransferStoreAddEditView.xaml
    /// </summary>
    [Export("TransferStoreAddEditView")]
    public partial class TransferStoreAddEditView : UserControl
    {
        public TransferStoreAddEditView()
        {
            InitializeComponent();
        }

        [Import]
        public ITransferStoreAddEditViewModel ViewModel
        {
            // Write-only import filled by MEF.
            set { DataContext = value; }
           
        }
    }
}
