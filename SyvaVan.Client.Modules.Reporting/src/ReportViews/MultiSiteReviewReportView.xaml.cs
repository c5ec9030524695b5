/*
 * Shows the multi-site review report, exported by name, binding to the view model MEF supplies.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("MultiSiteReviewReportView")]
    public partial class MultiSiteReviewReportView : UserControl
    {
        public MultiSiteReviewReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only import that MEF sets after the constructor has run.
        /// </summary>
        [Import]
        public IMultiSiteReviewReportViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
