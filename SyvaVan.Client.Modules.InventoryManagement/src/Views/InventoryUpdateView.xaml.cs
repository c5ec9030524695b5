/*
 * Code-behind for the inventory update screen: MEF sets the view model as DataContext, the tab
 * control's item sizes are adjusted after InitializeComponent, and every Loaded event selects the
 * first tab.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    /// <summary>
    /// Interaction logic for InventoryUpdateView.xaml
    /// </summary>
    [Export("InventoryUpdateView")]
    public partial class InventoryUpdateView : UserControl
    {
        [Import]
        public IInventoryUpdateViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }

        public InventoryUpdateView()
        {
            InitializeComponent();
            tabDetails.FixTabItemSizes();
            this.Loaded += new RoutedEventHandler(OnLoad);
        }

        /// <summary>
        /// Because this runs on each Loaded, the view reopens on the first tab; it expects
        /// tabDetails to hold at least one TabItem.
        /// </summary>
        private void OnLoad(object sender, RoutedEventArgs args)
        {
            (tabDetails.Items[0] as TabItem).IsSelected = true;
        }
    }
}
