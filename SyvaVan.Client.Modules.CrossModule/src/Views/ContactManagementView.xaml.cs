/*
 * User control exported to MEF by name, bound to a view model from the settings-management
 * namespace, which it keeps informed of the grid's selection.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    [Export("ContactManagementView")]
    public partial class ContactManagementView : UserControl
    {
	public ContactManagementView() { InitializeComponent(); }

        [Import]
        public IContactManagementViewModel ViewModel
        {
	    get { return (IContactManagementViewModel)DataContext; }
	    set { DataContext = value; }
        }

        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Sends the whole current selection, not just e's added or removed items.
            ViewModel.SetSelectedResults(resultsGrid.SelectedItems);
        }
    }
}
