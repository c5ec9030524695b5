/*
 * Exported under "StockModuleMinimumLevelReportView". Construction loads the XAML, and MEF then
 * assigns the imported view model as the binding source.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("StockModuleMinimumLevelReportView")]
    public partial class StockModuleMinimumLevelReportView : UserControl
    {
        public StockModuleMinimumLevelReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockModuleMinimumLevelReportViewModel ViewModel
        {
            // Writing DataContext here re-evaluates the XAML bindings against the newly imported
            // view model.
            set { DataContext = value; }
        }
    }
}
