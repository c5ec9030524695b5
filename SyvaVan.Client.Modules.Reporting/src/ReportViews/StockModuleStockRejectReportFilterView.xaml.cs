/*
 * Exported as "StockModuleStockRejectReportFilterView". After construction loads the XAML, MEF
 * injects the filter view model that serves as the binding source.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("StockModuleStockRejectReportFilterView")]
    public partial class StockModuleStockRejectReportFilterView : UserControl
    {
        public StockModuleStockRejectReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockModuleStockRejectReportFilterViewModel ViewModel
        {
            // Assigning DataContext here hands the filter model to this control and to the child
            // elements that inherit it.
            set { DataContext = value; }
        }
    }
}
