/*
 * Code-behind for a WPF user control exported to MEF by contract name, with no logic beyond making
 * the imported view model the DataContext for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Transfer.ViewModels;

namespace SyvaVan.Client.Modules.Transfer.Views
{
    /// <summary>
    /// Interaction logic for TransferMaintenanceFilterView.xaml
    /// </summary>
    [Export("TransferMaintenanceFilterView")]
    public partial class TransferMaintenanceFilterView : UserControl
    {
        public TransferMaintenanceFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public ITransferMaintenanceFilterViewModel ViewModel
        {
            // MEF sets this during composition; there is no getter.
            set { DataContext = value; }
           
        }
    }
}
