using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.StorageCabinet.ViewModels;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Modules.StorageCabinet.Views
{
    /// <summary>
    /// Interaction logic for MenuItemView.xaml
    /// </summary>
    [ViewSortHint("02")]
    [Export]
    public partial class MenuItemView : UserControl
    {
        /// <summary>
        /// ViewSortHint "02" orders this entry among menu views by string comparison, so hints must
        /// stay zero-padded to sort numerically.
        /// </summary>
        public MenuItemView()
        {
            InitializeComponent();
        }

        // Import the view model so it will get composed 
        // and set as this views datacontext
        [Import]
        public IMenuItemViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
