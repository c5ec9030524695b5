using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.StorageCabinet.ViewModels;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.StorageCabinet.Views
{
    /// <summary>
    /// Interaction logic for StorageCabinetView.xaml
    /// </summary>
    [Export("StorageCabinetView")]
    public partial class StorageCabinetView : UserControl
    {
        public StorageCabinetView()
        {
            // InitializeComponent runs before MEF sets the ViewModel import, so any named XAML
            // element exists before the DataContext arrives.
            InitializeComponent();
        }

        // Import the view model so it will get composed 
        // and set as this views datacontext
        [Import]
        public IStorageCabinetViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
