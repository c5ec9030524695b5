/*
 * Displays the stock module issue summary report, loading its XAML in the constructor and taking a
 * view model from MEF afterwards.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;


namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for StockModuleIssueSummaryReportView.xaml
    /// </summary>
    [Export("StockModuleIssueSummaryReportView")]
    public partial class StockModuleIssueSummaryReportView : UserControl
    {
        public StockModuleIssueSummaryReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Requires exactly one matching export in the MEF container, or composition fails.
        /// </summary>
        [Import]
        public IStockModuleIssueSummaryReportViewModel ViewModel
        {
            set{   this.DataContext = value;}
        }
    }
}
