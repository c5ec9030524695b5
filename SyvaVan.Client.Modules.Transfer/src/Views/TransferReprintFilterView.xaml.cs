/*
 * Code-behind for a WPF user control exported to MEF by contract name; the imported view model
 * becomes the DataContext for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Transfer.ViewModels;

namespace SyvaVan.Client.Modules.Transfer.Views
{
    /// <summary>
    /// Interaction logic for TransferReprintFilterView.xaml
    /// </summary>
    [Export("TransferReprintFilterView")]
    public partial class TransferReprintFilterView : UserControl
    {
        public TransferReprintFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public ITransferReprintFilterViewModel ViewModel
        {
            // Write-only; set by MEF during composition.
            set { DataContext = value; }
        }
    }
}
