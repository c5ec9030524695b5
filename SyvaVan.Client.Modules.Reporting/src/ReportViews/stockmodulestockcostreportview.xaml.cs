/*
 * Report screen for stock module stock cost, built from XAML and bound through DataContext to the
 * report view model that MEF imports.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for StockModuleStockCostReportView.xaml
    /// </summary>
    [Export("StockModuleStockCostReportView")]
    public partial class StockModuleStockCostReportView : UserControl
    {
        public StockModuleStockCostReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// No getter, so the view model is reachable only through DataContext.
        /// </summary>
        [Import]
        public SyvaVan.Client.Modules.Reporting.ReportViewModels.IStockModuleStockCostReportViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
