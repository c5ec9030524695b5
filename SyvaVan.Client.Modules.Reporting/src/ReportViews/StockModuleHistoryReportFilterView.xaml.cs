/*
 * Exported as "StockModuleHistoryReportFilterView". After MEF runs the constructor, it injects the
 * filter view model that this control's XAML binds against.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("StockModuleHistoryReportFilterView")]
    public partial class StockModuleHistoryReportFilterView : UserControl
    {
        public StockModuleHistoryReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockModuleHistoryReportFilterViewModel ViewModel
        {
            // This import is write-only. Afterwards, the filter model can be reached only through
            // DataContext, which WPF passes down to the child controls.
            set { DataContext = value; }
        }
    }
}
