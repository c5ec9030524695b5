/*
 * Display screen for the daily production throughput report; the constructor builds the XAML tree
 * and the container-supplied view model becomes the source for its bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for DailyProductionThroughputReportView.xaml
    /// </summary>
    [Export("DailyProductionThroughputReportView")]
    public partial class DailyProductionThroughputReportView : UserControl
    {
        public DailyProductionThroughputReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only: callers read the view model back through DataContext, not here.
        /// </summary>
        [Import]
        public IDailyProductionThroughputReportViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
