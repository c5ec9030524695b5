/*
 * Exported under "StockModuleReceiveSummaryReportView". MEF creates the control,
 * InitializeComponent builds its XAML tree, and then the view model import is satisfied.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("StockModuleReceiveSummaryReportView")]
    public partial class StockModuleReceiveSummaryReportView : UserControl
    {
        public StockModuleReceiveSummaryReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockModuleReceiveSummaryReportViewModel ViewModel
        {
            // The import is matched by type and is write-only. It sets DataContext so that the
            // XAML bindings read this view model.
            set { DataContext = value; }
        }
    }
}
