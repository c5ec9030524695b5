/*
 * Report view whose constructor builds the XAML tree, after which MEF injects the view model that
 * becomes the DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for LegacyAuditReportView.xaml
    /// </summary>
    [Export("LegacyAuditReportView")]
    public partial class LegacyAuditReportView : UserControl
    {
        public LegacyAuditReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Zero or several matching exports make composition of this import fail.
        /// </summary>
        [Import]
        public ILegacyAuditReportViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
