/*
 * Code-behind for a user control exported by contract name. It receives its view model from MEF as
 * its DataContext and cancels every sort request raised by its result grid.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.BookingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.BookingsManagement.Views
{    
    /// <summary>
    /// Interaction logic for AvailabilityCheckManagementView.xaml
    /// </summary>
    [Export("AvailabilityCheckManagementView")]
    public partial class AvailabilityCheckManagementView : UserControl
    {
        public AvailabilityCheckManagementView()
        {
            InitializeComponent();
        }

        #region View Model

        [Import]
        public IAvailabilityCheckManagementViewModel ViewModel
        {
            get { return (IAvailabilityCheckManagementViewModel)DataContext; }
            set { DataContext = value; }
        }

        #endregion

        /// <summary>
        /// Setting Handled to true makes the DataGrid skip its built-in sort. Header clicks then
        /// leave the rows in the order the bound collection supplies.
        /// </summary>
        private void resultDataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            //Code to block sorting
            e.Handled = true; //Stops the column from being sorted.
        }
    }
}
