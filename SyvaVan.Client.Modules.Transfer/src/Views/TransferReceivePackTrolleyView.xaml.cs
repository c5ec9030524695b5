/*
 * Code-behind for a WPF user control exported to MEF by contract name, with no logic of its own
 * beyond setting the imported view model as DataContext so the XAML can bind to it.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Transfer.ViewModels;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure;

namespace SyvaVan.Client.Modules.Transfer.Views
{
    /// <summary>
    /// Interaction logic for TransferReceivePackTrolleyView.xaml
    /// </summary>
    [Export("TransferReceivePackTrolleyView")]
    public partial class TransferReceivePackTrolleyView : UserControl
    {
        public TransferReceivePackTrolleyView()
        {
            InitializeComponent();
        }

        [Import]
        public ITransferReceivePackTrolleyViewModel ViewModel
        {
            // MEF calls this setter once composition supplies the view model.
            set { DataContext = value; }
        }

    }
}
