/*
 * Exported under "StockModuleExpiringReportView" so that MEF can build it by that name. The
 * constructor loads the XAML, and composition then injects the view model that the bindings read.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("StockModuleExpiringReportView")]
    public partial class StockModuleExpiringReportView : UserControl
    {
        public StockModuleExpiringReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockModuleExpiringReportViewModel ViewModel
        {
            // There is only a setter, and it makes the imported view model the DataContext that
            // the whole XAML binds to.
            set { DataContext = value; }
        }
    }
}
