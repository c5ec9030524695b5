/*
 * Management screen for autoclave trolleys: MEF injects the view model as data context, and each
 * selection change in the result grid hands the grid's selected rows to that view model.
 */
using System.ComponentModel.Composition;
using System.Collections;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;
using SyvaVan.Common.TransferObjects.Autoclave;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    [Export("AutoclaveTrolleyManagementView")]
    public partial class AutoclaveTrolleyManagementView : UserControl
    {
        public AutoclaveTrolleyManagementView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IAutoclaveTrolleyManagementViewModel ViewModel
        {
            // Direct cast of the data context, so this throws if anything other than this view
            // model type was assigned.
            get { return (IAutoclaveTrolleyManagementViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }


        private void resultDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IList list = this.resultDataGrid.SelectedItems;
            this.ViewModel.SetSelectedResults(list);
        }
    }
}
