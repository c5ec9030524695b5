/*
 * Transfer-point update screen, exported to MEF by contract name, with the view model injected as
 * data context and the first tab selected on load.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;
using System.Windows;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("UpdateTransferPointsView")]
    public partial class UpdateTransferPointsView : UserControl
    {
        public UpdateTransferPointsView()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, which assigns tabDetails.
            tabDetails.FixTabItemSizes();
            this.Loaded += OnLoad;
        }

        [Import]
        public IUpdateTransferPointsViewModel ViewModel
        {
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Throws unless the tab control has a first item and that item is a TabItem.
        /// </summary>
        private void OnLoad(object sender, RoutedEventArgs args)
        {
            // Set up control defaults
            (tabDetails.Items[0] as TabItem).IsSelected = true;
        }

    }
}
