/*
 * Shows the despatch pack type summary filter, exported by name, with MEF supplying the filter
 * view model it binds to.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("DespatchPackTypeSummaryReportFilterView")]
    public partial class DespatchPackTypeSummaryReportFilterView : UserControl
    {
        public DespatchPackTypeSummaryReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IDespatchPackTypeSummaryReportFilterViewModel ViewModel
        {
            // The injected view model becomes DataContext for the XAML bindings.
            set { DataContext = value; }
        }
    }
}
