/*
 * Code-behind for a WPF user control exported to MEF by contract name; its only behaviour is to
 * set the imported view model as the DataContext for the XAML.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Transfer.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure;

namespace SyvaVan.Client.Modules.Transfer.Views
{
    /// <summary>
    /// Interaction logic for TransferTransferPackView.xaml
    /// </summary>
    [Export("TransferTransferPackView")]
    public partial class TransferTransferPackView : UserControl
    {
        public TransferTransferPackView()
        {
            InitializeComponent();
        }

        [Import]
        public ITransferTransferPackViewModel ViewModel
        {
            // Write-only; MEF supplies the value.
            set { DataContext = value; }
        }
    }
}
