/*
 * Menu entry view that IAPModule returns as its MenuItemView type; it is exported under its own
 * type rather than under a string contract name.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Modules.IAP.ViewModels;

namespace SyvaVan.Client.Modules.IAP.Views
{
    /// <summary>
    /// Interaction logic for MenuItemView.xaml
    /// </summary>
    [Export]
    [ViewSortHint("03")]
    public partial class MenuItemView
    {
        public MenuItemView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this import after construction, and it becomes the DataContext.
        /// </summary>
        [Import]
        public IMenuItemViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
