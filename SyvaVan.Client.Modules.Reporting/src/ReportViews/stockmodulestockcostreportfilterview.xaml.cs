/*
 * Filter screen for the stock module stock cost report, exported to MEF under its class-name
 * string and bound to the imported filter view model as DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for StockModuleStockCostReportFilterView.xaml
    /// </summary>
    [Export("StockModuleStockCostReportFilterView")]
    public partial class StockModuleStockCostReportFilterView : UserControl
    {
        public StockModuleStockCostReportFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF fills this after the constructor, so the XAML is loaded before bindings get a
        /// source.
        /// </summary>
        [Import]
        public SyvaVan.Client.Modules.Reporting.ReportViewModels.IStockModuleStockCostReportFilterViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
