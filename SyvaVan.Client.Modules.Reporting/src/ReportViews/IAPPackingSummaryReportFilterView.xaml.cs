/*
 * Shows the IAP packing summary filter, exported by its string name, with MEF handing it the
 * filter view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("IAPPackingSummaryReportFilterView")]
    public partial class IAPPackingSummaryReportFilterView : UserControl
    {
        public IAPPackingSummaryReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IIAPPackingSummaryReportFilterViewModel ViewModel
        {
            // The supplied view model is used as DataContext for the bindings.
            set { DataContext = value; }
        }
    }
}
