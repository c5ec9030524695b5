/*
 * Report view whose only logic hands the MEF-imported view model to DataContext so the XAML
 * bindings can read it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for DespatchStockSummaryReportView.xaml
    /// </summary>
    [Export("DespatchStockSummaryReportView")]
    public partial class DespatchStockSummaryReportView : UserControl
    {
        public DespatchStockSummaryReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// There is no getter, so reading the view model later means casting DataContext.
        /// </summary>
        [Import]
        public IDespatchStockSummaryReportViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
