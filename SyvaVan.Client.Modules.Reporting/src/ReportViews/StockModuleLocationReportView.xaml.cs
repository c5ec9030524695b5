/*
 * Exported as "StockModuleLocationReportView". The constructor runs InitializeComponent, and then
 * composition injects the view model that the bindings use.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("StockModuleLocationReportView")]
    public partial class StockModuleLocationReportView : UserControl
    {
        public StockModuleLocationReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockModuleLocationReportViewModel ViewModel
        {
            // This import has no getter. Its only effect is to replace DataContext with the
            // supplied view model.
            set { DataContext = value; }
        }
    }
}
