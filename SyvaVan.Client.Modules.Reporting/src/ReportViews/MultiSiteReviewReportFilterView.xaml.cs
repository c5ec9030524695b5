/*
 * Shows the multi-site review filter; MEF resolves it by its export name and injects the filter
 * view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("MultiSiteReviewReportFilterView")]
    public partial class MultiSiteReviewReportFilterView : UserControl
    {
        public MultiSiteReviewReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IMultiSiteReviewReportFilterViewModel ViewModel
        {
            // The view model is stored as DataContext for the XAML bindings.
            set { DataContext = value; }
        }
    }
}
