/*
 * Shows the stock module expiring report filter; MEF resolves it by name and injects the filter
 * view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("StockModuleExpiringReportFilterView")]
    public partial class StockModuleExpiringReportFilterView : UserControl
    {
        public StockModuleExpiringReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockModuleExpiringReportFilterViewModel ViewModel
        {
            // DataContext takes the imported view model, which is the source for the XAML
            // bindings.
            set { DataContext = value; }
        }
    }
}
