/*
 * Exported under "StockModuleLocationReportFilterView". The constructor parses the XAML, and MEF
 * then supplies the filter view model as the binding source.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("StockModuleLocationReportFilterView")]
    public partial class StockModuleLocationReportFilterView : UserControl
    {
        public StockModuleLocationReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IStockModuleLocationReportFilterViewModel ViewModel
        {
            // MEF sets this after construction, so until then the XAML bindings see only an
            // inherited DataContext, if there is one.
            set { DataContext = value; }
        }
    }
}
