/*
 * Shows the scan result history report as a MEF-exported user control whose bindings resolve
 * against the imported view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;


namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for ScanResultHistoryReportView.xaml
    /// </summary>
    [Export("ScanResultHistoryReportView")]
    public partial class ScanResultHistoryReportView : UserControl
    {
        public ScanResultHistoryReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Injected by MEF by interface type once the control has been constructed.
        /// </summary>
        [Import]
        public IScanResultHistoryReportViewModel ViewModel
        {
            set{   this.DataContext = value;}
        }
    }
}
