/*
 * Code-behind for the storage cabinet area view, exported under a string contract name, with a new
 * instance made each time it is composed.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.StorageCabinet.ViewModels;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Modules.StorageCabinet.Views
{
    /// <summary>
    /// Interaction logic for StorageCabinetAreaView.xaml
    /// </summary>
    [Export("StorageCabinetAreaView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class StorageCabinetAreaView : UserControl
    {
        public StorageCabinetAreaView()
        {
            InitializeComponent();
        }

        [Import]
        public IStorageCabinetAreaViewModel ViewModel
        {
            // MEF sets the imported area view model as the data context after the constructor has
            // built the XAML.
            set { DataContext = value; }
        }
    }
}
