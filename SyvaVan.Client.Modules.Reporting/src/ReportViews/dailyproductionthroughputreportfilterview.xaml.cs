/*
 * Filter screen for the daily production throughput report, which MEF exports under a string
 * contract name and binds to whichever filter view model the container imports.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for DailyProductionThroughputReportFilterView.xaml
    /// </summary>
    [Export("DailyProductionThroughputReportFilterView")]
    public partial class DailyProductionThroughputReportFilterView : UserControl
    {
        public DailyProductionThroughputReportFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets property imports after construction, so DataContext arrives once the XAML is
        /// already loaded.
        /// </summary>
        [Import]
        public IDailyProductionThroughputReportFilterViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
