/*
 * Filter panel for the stock module issue summary report; MEF creates it from the named export,
 * and the injected view model becomes its data context.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;


namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for StockModuleIssueSummaryReportFilterView.xaml
    /// </summary>
    [Export("StockModuleIssueSummaryReportFilterView")]
    public partial class StockModuleIssueSummaryReportFilterView : UserControl
    {
        public StockModuleIssueSummaryReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockModuleIssueSummaryReportFilterViewModel ViewModel
        {
            // Write-only; bindings update when a new view model is assigned.
            set{   this.DataContext = value;}
        }
    }
}
