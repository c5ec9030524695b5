using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.StorageCabinet.ViewModels;

namespace SyvaVan.Client.Modules.StorageCabinet.Views
{
    /// <summary>
    /// Interaction logic for StorageCabinetExtraProcessView.xaml
    /// </summary>
    [Export("StorageCabinetExtraProcessView")]
    public partial class StorageCabinetExtraProcessView : UserControl
    {
        /// <summary>
        /// Opened by export name, so the contract string on the class must match the name used when
        /// navigating to it.
        /// </summary>
        public StorageCabinetExtraProcessView()
        {
            InitializeComponent();
        }

        // Import the view model so it will get composed 
        // and set as this views datacontext
        [Import]
        public IStorageCabinetExtraProcessViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
