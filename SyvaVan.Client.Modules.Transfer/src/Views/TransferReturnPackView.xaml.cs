/*
 * Code-behind for a WPF user control exported to MEF by contract name, whose only behaviour is to
 * set the imported view model as the DataContext used by its XAML.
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
    /// Interaction logic for TransferReturnPackView.xaml
    /// </summary>
    [Export("TransferReturnPackView")]
    public partial class TransferReturnPackView : UserControl
    {
        public TransferReturnPackView()
        {
            InitializeComponent();
        }

        [Import]
        public ITransferReturnPackViewModel ViewModel
        {
            // MEF assigns this during composition; there is no getter.
            set { DataContext = value; }         
        }
    }
}
