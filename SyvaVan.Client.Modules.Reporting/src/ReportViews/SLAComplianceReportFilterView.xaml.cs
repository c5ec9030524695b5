/*
 * Shows the SLA compliance filter; MEF finds it by its export name and injects the view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("SLAComplianceReportFilterView")]
    public partial class SLAComplianceReportFilterView : UserControl
    {
        public SLAComplianceReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public ISLAComplianceReportFilterViewModel ViewModel
        {
            // Bindings in the XAML resolve against the view model set here.
            set { DataContext = value; }
        }
    }
}
