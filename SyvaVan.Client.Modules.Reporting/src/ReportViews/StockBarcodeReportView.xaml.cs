/*
 * Shows the stock barcode report; MEF looks it up by name and injects its view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("StockBarcodeReportView")]
    public partial class StockBarcodeReportView : UserControl
    {
        public StockBarcodeReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF fills this after construction, and the value becomes DataContext.
        /// </summary>
        [Import]
        public IStockBarcodeReportViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
