/*
 * Shows the pack non-conformance details report; MEF resolves it by name and sets its view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("PackNonConformanceDetailsReportView")]
    public partial class PackNonConformanceDetailsReportView : UserControl
    {
        public PackNonConformanceDetailsReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Property import filled by MEF once the view exists; the setter stores the value as
        /// DataContext.
        /// </summary>
        [Import]
        public IPackNonConformanceDetailsReportViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
