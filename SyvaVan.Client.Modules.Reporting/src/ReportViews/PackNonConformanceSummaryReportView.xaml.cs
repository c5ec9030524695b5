/*
 * Shows the pack non-conformance summary report; MEF locates it by name and injects the view
 * model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("PackNonConformanceSummaryReportView")]
    public partial class PackNonConformanceSummaryReportView : UserControl
    {
        public PackNonConformanceSummaryReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackNonConformanceSummaryReportViewModel ViewModel
        {
            // Setting DataContext here points the XAML bindings at the view model.
            set { DataContext = value; }
        }
    }
}
