/*
 * Shows the pack barcode report; MEF resolves it by name and injects its view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("PackBarcodeReportView")]
    public partial class PackBarcodeReportView : UserControl
    {
        public PackBarcodeReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF satisfies this import after construction, and the value becomes DataContext.
        /// </summary>
        [Import]
        public IPackBarcodeReportViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
