/*
 * Code-behind for a WPF user control exported to MEF by contract name; the imported view model is
 * stored in DataContext and can be read back as its interface.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Transfer.ViewModels;

namespace SyvaVan.Client.Modules.Transfer.Views
{
    /// <summary>
    /// Interaction logic for TransferReprintView.xaml
    /// </summary>
    [Export("TransferReprintView")]
    public partial class TransferReprintView : UserControl
    {
        public TransferReprintView()
        {
            InitializeComponent();
        }

        [Import]
        public ITransferReprintViewModel ViewModel
        {
            // The cast throws if DataContext is replaced with another type and yields null before
            // MEF sets it.
            get { return (ITransferReprintViewModel)DataContext; }
            set { DataContext = value; }
        }
    }
}
