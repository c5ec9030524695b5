/*
 * Code-behind for a WPF user control exported to MEF by contract name, whose only job is to make
 * the imported view model the XAML DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Transfer.ViewModels;

namespace SyvaVan.Client.Modules.Transfer.Views
{
    /// <summary>
    /// Interaction logic for TransferFilterView.xaml
    /// </summary>
    [Export("TransferFilterView")]
    public partial class TransferFilterView : UserControl
    {
        public TransferFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public ITransferFilterViewModel ViewModel
        {
            // Write-only; MEF calls this setter during composition.
            set { DataContext = value; }
        }
    }
}
