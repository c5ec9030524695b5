/*
 * Code-behind for the load view, exported under a string contract name; MEF sets the imported load
 * view model as its data context after the constructor builds the XAML.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.StorageCabinet.ViewModels;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.StorageCabinet.Views
{
    /// <summary>
    /// Interaction logic for StorageCabinetLoadView.xaml
    /// </summary>
    [Export("StorageCabinetLoadView")]
    public partial class StorageCabinetLoadView : UserControl
    {
        public StorageCabinetLoadView()
        {
            InitializeComponent();
        }

        [Import]
        public IStorageCabinetLoadViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
