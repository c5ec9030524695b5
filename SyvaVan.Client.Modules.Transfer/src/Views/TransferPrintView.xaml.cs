/*
 * Code-behind for a WPF user control exported to MEF by contract name; its one job is to set the
 * imported view model as the DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Transfer.ViewModels;

namespace SyvaVan.Client.Modules.Transfer.Views
{
    /// <summary>
    /// Interaction logic for TransferPrintView.xaml
    /// </summary>
    [Export("TransferPrintView")]
    public partial class TransferPrintView : UserControl
    {
        public TransferPrintView()
        {
            InitializeComponent();
        }

        [Import]
        public ITransferPrintViewModel ViewModel
        {
            // Write-only; MEF assigns it during composition.
            set { DataContext = value; }
        }
    }
}
