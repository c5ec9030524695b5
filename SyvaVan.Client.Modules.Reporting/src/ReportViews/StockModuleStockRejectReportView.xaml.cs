/*
 * Exported under "StockModuleStockRejectReportView". The constructor parses the XAML, and MEF
 * afterwards supplies the view model that the bindings display.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("StockModuleStockRejectReportView")]
    public partial class StockModuleStockRejectReportView : UserControl
    {
        public StockModuleStockRejectReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockModuleStockRejectReportViewModel ViewModel
        {
            // This setter only stores the imported view model as DataContext; nothing reads it
            // back through this property.
            set { DataContext = value; }
        }
    }
}
