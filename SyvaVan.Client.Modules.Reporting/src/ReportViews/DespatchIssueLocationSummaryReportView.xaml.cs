/*
 * Hosts the report's XAML and binds it to a view model that MEF injects into the write-only
 * ViewModel property.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for DespatchIssueLocationSummaryReportView.xaml
    /// </summary>
    [Export("DespatchIssueLocationSummaryReportView")]
    public partial class DespatchIssueLocationSummaryReportView : UserControl
    {
        public DespatchIssueLocationSummaryReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after the constructor, so bindings have no DataContext until composition
        /// completes.
        /// </summary>
        [Import]
        public IDespatchIssueLocationSummaryReportViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
