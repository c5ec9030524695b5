/*
 * Exported as "StockModuleHistoryReportView", which is the same string that
 * Views.StockModuleHistoryReportView holds. MEF fills in the view model once the XAML has loaded.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("StockModuleHistoryReportView")]
    public partial class StockModuleHistoryReportView : UserControl
    {
        public StockModuleHistoryReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockModuleHistoryReportViewModel ViewModel
        {
            // Assigning DataContext here points every binding in the loaded XAML at the injected
            // report view model.
            set { DataContext = value; }
        }
    }
}
