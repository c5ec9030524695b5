/*
 * Shows the pack non-conformance comment filter; MEF finds it by its export name and supplies the
 * filter view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("PackNonConformanceCommentReportFilterView")]
    public partial class PackNonConformanceCommentReportFilterView : UserControl
    {
        public PackNonConformanceCommentReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackNonConformanceCommentReportFilterViewModel ViewModel
        {
            // The imported view model becomes DataContext for the XAML bindings.
            set { DataContext = value; }
        }
    }
}
