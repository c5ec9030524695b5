/*
 * Provides the control exported as "AddEditInventoryView". MEF supplies its view model as the
 * DataContext, and each time the control loads it resets the details tabs to the first one.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Modules.InventoryManagement.ViewModels;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    [Export("AddEditInventoryView")]
    public partial class AddEditInventoryView : UserControl
    {
        public AddEditInventoryView()
        {
            InitializeComponent();
            this.tabDetails.FixTabItemSizes();
            // Loaded fires again whenever the control re-enters the visual tree, so a reopened
            // view always starts on the first tab.
            this.Loaded += new RoutedEventHandler(OnLoad);
        }

        [Import]
        public IAddEditInventoryViewModel ViewModel
        {
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Expects tabDetails to hold at least one item that is a TabItem; otherwise the cast
        /// yields null or the indexer throws.
        /// </summary>
        private void OnLoad(object sender, RoutedEventArgs args)
        {
            (this.tabDetails.Items[0] as TabItem).IsSelected = true;
        }
    }
}
