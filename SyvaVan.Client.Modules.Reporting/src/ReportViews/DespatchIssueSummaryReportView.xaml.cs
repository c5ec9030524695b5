/*
 * Despatch issue summary report view that MEF exports by name and binds to the summary view model
 * it imports.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("DespatchIssueSummaryReportView")]
    public partial class DespatchIssueSummaryReportView : UserControl
    {
        public DespatchIssueSummaryReportView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IDespatchIssueSummaryReportViewModel ViewModel
        {
            // Until MEF sets this, DataContext keeps whatever value it inherits, so the bindings
            // have no view model to resolve against.
            set { this.DataContext = value; }
        }
    }
}
