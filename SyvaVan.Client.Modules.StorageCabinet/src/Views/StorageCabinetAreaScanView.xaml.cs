using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.StorageCabinet.ViewModels;

namespace SyvaVan.Client.Modules.StorageCabinet.Views
{
    /// <summary>
    /// Interaction logic for StorageCabinetAreaScanView.xaml
    /// </summary>
    [Export("StorageCabineteAreaScanView")]
    public partial class StorageCabinetAreaScanView : UserControl
    {
        /// <summary>
        /// The export contract name is matched exactly by the area view model's navigation string,
        /// so renaming either one alone stops the scan view loading.
        /// </summary>
        public StorageCabinetAreaScanView()
        {
            InitializeComponent();
        }

        // Import the view model so it will get composed 
        // and set as this views datacontext
        [Import]
        public IStorageCabinetAreaScanViewModel ViewModel
        {
            set
            {
                DataContext = value;
        
            }
        }
      }
}
