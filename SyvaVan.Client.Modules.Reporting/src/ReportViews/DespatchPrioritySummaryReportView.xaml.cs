/*
 * Shows the despatch priority summary report, exported under its name, with its view model set by
 * MEF.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("DespatchPrioritySummaryReportView")]
    public partial class DespatchPrioritySummaryReportView : UserControl
    {
        public DespatchPrioritySummaryReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Property import: MEF assigns it once the constructor has run.
        /// </summary>
        [Import]
        public IDespatchPrioritySummaryReportViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
