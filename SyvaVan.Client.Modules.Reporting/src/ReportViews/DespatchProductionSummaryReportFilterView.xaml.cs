/*
 * Filter screen for the despatch production summary report, exported to MEF by contract name and
 * bound to an injected filter view model.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("DespatchProductionSummaryReportFilterView")]
    public partial class DespatchProductionSummaryReportFilterView : UserControl
    {
        public DespatchProductionSummaryReportFilterView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IDespatchProductionSummaryReportFilterViewModel ViewModel
        {
            // The imported filter view model becomes the source for every binding declared in the
            // XAML.
            set { this.DataContext = value; }
        }
    }
}
