/*
 * Exported as "StockModuleReceiveSummaryReportFilterView". The constructor loads the XAML first,
 * and composition then injects the filter view model the bindings depend on.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("StockModuleReceiveSummaryReportFilterView")]
    public partial class StockModuleReceiveSummaryReportFilterView : UserControl
    {
        public StockModuleReceiveSummaryReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockModuleReceiveSummaryReportFilterViewModel ViewModel
        {
            // This setter is the only path by which the filter model reaches the control; the
            // model is kept as DataContext.
            set { DataContext = value; }
        }
    }
}
