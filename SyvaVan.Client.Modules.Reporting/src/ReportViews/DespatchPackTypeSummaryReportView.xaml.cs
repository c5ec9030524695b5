/*
 * Shows the despatch pack type summary report, looked up through its export name, binding to an
 * injected view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("DespatchPackTypeSummaryReportView")]
    public partial class DespatchPackTypeSummaryReportView : UserControl
    {
        /// <summary>
        /// The constructor only loads the XAML; the view model arrives later through the import.
        /// </summary>
        public DespatchPackTypeSummaryReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IDespatchPackTypeSummaryReportViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
