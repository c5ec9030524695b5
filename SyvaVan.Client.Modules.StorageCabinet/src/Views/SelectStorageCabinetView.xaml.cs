using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.StorageCabinet.ViewModels;

namespace SyvaVan.Client.Modules.StorageCabinet.Views
{
    /// <summary>
    /// Interaction logic for SelectStorageCabinetView.xaml
    /// </summary>
    [Export("SelectStorageCabinetView")]
    public partial class SelectStorageCabinetView : UserControl
    {
        /// <summary>
        /// Reached from the extra-process command with Process=ExtraProcess in the navigation
        /// query; the imported view model becomes the DataContext.
        /// </summary>
        public SelectStorageCabinetView()
        {
            InitializeComponent();
        }

        // Import the view model so it will get composed 
        // and set as this views datacontext
        [Import]
        public ISelectStorageCabinetViewModel ViewModel
        {
            set
            {
                DataContext = value;
            
            }
        }
      }
}
