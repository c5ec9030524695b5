/*
 * Filter control exported under a string contract name, whose DataContext is the filter view model
 * that MEF supplies.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for DespatchStockSummaryReportFilterView.xaml
    /// </summary>
    [Export("DespatchStockSummaryReportFilterView")]
    public partial class DespatchStockSummaryReportFilterView : UserControl
    {
        /// <summary>
        /// Loads the XAML. The view model is not available yet because MEF fills property imports
        /// only after construction.
        /// </summary>
        public DespatchStockSummaryReportFilterView()
        {
            InitializeComponent();
        }


        [Import]
        public IDespatchStockSummaryReportFilterViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
