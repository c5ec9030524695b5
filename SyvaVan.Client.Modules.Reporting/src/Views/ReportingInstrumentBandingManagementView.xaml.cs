/*
 * Code-behind for the instrument banding management grid, exported by contract name, which passes
 * the grid's current selection to its imported view model whenever that selection changes.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Reporting.ViewModels;
using SyvaVan.Common.TransferObjects.Report;


namespace SyvaVan.Client.Modules.Reporting.Views
{
    [Export("ReportingInstrumentBandingManagementView")]
    public partial class ReportingInstrumentBandingManagementView : UserControl
    {
        [Import]
        public IReportingInstrumentBandingManagementViewModel ViewModel
        {
            // Casts DataContext back to the interface, so any other type assigned there makes this
            // getter throw.
            get { return (IReportingInstrumentBandingManagementViewModel)DataContext; }
            set { DataContext = value; }
        }
            
        public ReportingInstrumentBandingManagementView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Sends the grid's whole SelectedItems list, not just the items added or removed in e, and
        /// relies on MEF having already set the view model.
        /// </summary>
        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedResults = resultsGrid.SelectedItems;
            ViewModel.SetSelectedResults(selectedResults);
        }
    }
    
}
