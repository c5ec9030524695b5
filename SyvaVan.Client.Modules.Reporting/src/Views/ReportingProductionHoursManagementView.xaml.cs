/*
 * Code-behind for the production hours management grid, exported by contract name, which reports
 * each selection change in the grid to its imported view model.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.Reporting.ViewModels;

namespace SyvaVan.Client.Modules.Reporting.Views
{
    [Export("ReportingProductionHoursManagementView")]
    public partial class ReportingProductionHoursManagementView : UserControl
    {
        public ReportingProductionHoursManagementView()
        {
            InitializeComponent();
        }


        [Import]
        public IReportingProductionHoursManagementViewModel ViewModel
        {
            get { return (IReportingProductionHoursManagementViewModel)DataContext; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Sends the full current SelectedItems list so that a multi-selection reaches the view
        /// model whole; DataContext must already hold the view model.
        /// </summary>
        private void resultsGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var selectedResults = resultsGrid.SelectedItems;
            ViewModel.SetSelectedResults(selectedResults);
        }
    }
}
