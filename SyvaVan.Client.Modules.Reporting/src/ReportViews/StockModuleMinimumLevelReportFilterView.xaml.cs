/*
 * Exported as "StockModuleMinimumLevelReportFilterView". MEF constructs the control, which loads
 * its XAML, and then imports the filter view model its bindings read.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("StockModuleMinimumLevelReportFilterView")]
    public partial class StockModuleMinimumLevelReportFilterView : UserControl
    {
        public StockModuleMinimumLevelReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockModuleMinimumLevelReportFilterViewModel ViewModel
        {
            // The injected filter model becomes the DataContext, so every binding in the XAML
            // resolves against its properties.
            set { DataContext = value; }
        }
    }
}
