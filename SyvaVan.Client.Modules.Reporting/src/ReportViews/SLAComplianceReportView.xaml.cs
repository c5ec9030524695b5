/*
 * Shows the SLA compliance report, exported by name, bound to a view model from MEF.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("SLAComplianceReportView")]
    public partial class SLAComplianceReportView : UserControl
    {
        public SLAComplianceReportView()
        {
            InitializeComponent();
        }

        [Import]
        public ISLAComplianceReportViewModel ViewModel
        {
            // Assigning DataContext ties the XAML to the view model.
            set { DataContext = value; }
        }
    }
}
