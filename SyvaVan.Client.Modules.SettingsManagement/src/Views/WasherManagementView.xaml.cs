/*
 * Code-behind for the washer management screen. It binds to the view model imported through MEF
 * and forwards the result grid's selection to it on each change.
 */
using System.ComponentModel.Composition;

using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("WasherManagementView")]
    public partial class WasherManagementView : UserControl
    {
        public WasherManagementView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IWasherManagementViewModel ViewModel
        {
            // A direct cast of DataContext, so a DataContext of another type throws
            // InvalidCastException.
            get
            {
                return (IWasherManagementViewModel)this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// Sends the grid's full current selection each time it changes, so the view model always
        /// sees the whole set.
        /// </summary>
        private void resultDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedItems = this.resultDataGrid.SelectedItems;
            this.ViewModel.SetSelectedResults(selectedItems);
        }
    }
}
