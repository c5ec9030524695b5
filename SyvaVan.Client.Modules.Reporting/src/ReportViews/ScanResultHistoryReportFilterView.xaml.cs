/*
 * Filter panel for the scan result history report, exported to MEF under a string name and given
 * its view model by property injection.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;


namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for ScanResultHistoryReportFilterView.xaml
    /// </summary>
    [Export("ScanResultHistoryReportFilterView")]
    public partial class ScanResultHistoryReportFilterView : UserControl
    {
        public ScanResultHistoryReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IScanResultHistoryReportFilterViewModel ViewModel
        {
            // Once set, the XAML filter controls bind against the view model.
            set { this.DataContext = value; }
        }
    }
}
