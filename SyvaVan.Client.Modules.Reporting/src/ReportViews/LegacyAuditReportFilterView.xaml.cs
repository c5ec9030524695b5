/*
 * Filter control that MEF finds by its contract string, with the imported filter view model used
 * as DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for LegacyAuditReportFilterView.xaml
    /// </summary>
    [Export("LegacyAuditReportFilterView")]
    public partial class LegacyAuditReportFilterView : UserControl
    {
        public LegacyAuditReportFilterView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// A plain import needs exactly one export of ILegacyAuditReportFilterViewModel, or
        /// composition fails.
        /// </summary>
        [Import]
        public ILegacyAuditReportFilterViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
