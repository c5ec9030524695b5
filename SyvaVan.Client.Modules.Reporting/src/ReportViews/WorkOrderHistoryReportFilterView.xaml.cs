/*
 * Filter view for the work order history report, exported to MEF by contract name and bound to an
 * injected filter view model.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("WorkOrderHistoryReportFilterView")]
    public partial class WorkOrderHistoryReportFilterView : UserControl
    {
        public WorkOrderHistoryReportFilterView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IWorkOrderHistoryReportFilterViewModel ViewModel
        {
            // The imported filter view model becomes DataContext for the XAML filter bindings.
            set { this.DataContext = value; }
        }
    }
}
