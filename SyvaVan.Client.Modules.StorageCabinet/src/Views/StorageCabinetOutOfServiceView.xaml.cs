using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.StorageCabinet.ViewModels;

namespace SyvaVan.Client.Modules.StorageCabinet.Views
{
    /// <summary>
    /// Interaction logic for StorageCabinetOutOfServiceView.xaml
    /// </summary>
    [Export("StorageCabinetOutOfServiceView")]
    public partial class StorageCabinetOutOfServiceView : UserControl
    {
        /// <summary>
        /// One view serves both taking a cabinet out of service and returning it; the Process
        /// navigation value tells them apart.
        /// </summary>
        public StorageCabinetOutOfServiceView()
        {
            InitializeComponent();
        }

        // Import the view model so it will get composed 
        // and set as this views datacontext
        [Import]
        public IStorageCabinetOutOfServiceViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
