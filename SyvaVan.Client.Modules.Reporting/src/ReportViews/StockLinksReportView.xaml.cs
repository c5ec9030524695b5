/*
 * Shows the stock links report, exported by name, with MEF supplying the view model it binds to.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("StockLinksReportView")]
    public partial class StockLinksReportView : UserControl
    {
        public StockLinksReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockLinksReportViewModel ViewModel
        {
            // The view model is kept as DataContext so the XAML can bind to it.
            set { DataContext = value; }
        }
    }
}
