/*
 * Shows the pack non-conformance comment report, exported by name, bound to the view model MEF
 * injects.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("PackNonConformanceCommentReportView")]
    public partial class PackNonConformanceCommentReportView : UserControl
    {
        public PackNonConformanceCommentReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackNonConformanceCommentReportViewModel ViewModel
        {
            // Assigning DataContext lets the XAML bindings see the view model.
            set { DataContext = value; }
        }
    }
}
