/*
 * Shows the pack priority history summary report, exported by name, with its view model supplied
 * by MEF.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("PackPriorityHistorySummaryReportView")]
    public partial class PackPriorityHistorySummaryReportView : UserControl
    {
        /// <summary>
        /// Builds the XAML content; MEF sets the view model after this runs.
        /// </summary>
        public PackPriorityHistorySummaryReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackPriorityHistorySummaryReportViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
