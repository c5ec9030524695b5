/*
 * Shows the stock multi links report; MEF exports it by name and injects the view model that its
 * XAML bindings read from.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;


namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for StockMultiLinksReportView.xaml
    /// </summary>
    [Export("StockMultiLinksReportView")]
    public partial class StockMultiLinksReportView : UserControl
    {
        public StockMultiLinksReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockMultiLinksReportViewModel ViewModel
        {
            // Only a setter exists, so the view model is reachable solely via DataContext.
            set { this.DataContext = value; }

        }
    }
}
