/*
 * Code-behind for a WPF user control exported to MEF by contract name without an explicit creation
 * policy, so MEF's default sharing applies. The imported view model becomes the DataContext and
 * can be read back through the property.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Modules.Transfer.ViewModels;
using SyvaVan.Client.Infrastructure.Services;
using Microsoft.Practices.ServiceLocation;
using SyvaVan.Common.Enums;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Client.Infrastructure;

namespace SyvaVan.Client.Modules.Transfer.Views
{
    /// <summary>
    /// Interaction logic for TransferDeliverPackView.xaml
    /// </summary>
    [Export("TransferDeliverPackView")]
    public partial class TransferDeliverPackView : UserControl
    {
        public TransferDeliverPackView()
        {
            InitializeComponent();
        }

        [Import]
        public ITransferDeliverPackViewModel ViewModel
        {
            // The cast throws if DataContext holds an object of another type, and returns null
            // before MEF has set the import.
            get { return (ITransferDeliverPackViewModel) DataContext; }
            set { DataContext = value; }
        }
    }
}
