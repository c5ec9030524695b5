/*
 * Shows the despatch priority summary filter; MEF exports it by name and provides the view model
 * it binds to.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("DespatchPrioritySummaryReportFilterView")]
    public partial class DespatchPrioritySummaryReportFilterView : UserControl
    {
        public DespatchPrioritySummaryReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IDespatchPrioritySummaryReportFilterViewModel ViewModel
        {
            // The view model reaches the bindings by becoming DataContext; this class keeps no
            // other reference to it.
            set { DataContext = value; }
        }
    }
}
