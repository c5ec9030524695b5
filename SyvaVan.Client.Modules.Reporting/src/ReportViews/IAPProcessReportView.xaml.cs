/*
 * IAP process report view; MEF exports it by contract name and supplies its view model through an
 * import.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("IAPProcessReportView")]
    public partial class IAPProcessReportView : UserControl
    {
        public IAPProcessReportView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF calls this setter once composition resolves the view model export.
        /// </summary>
        [Import]
        public IIAPProcessReportViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
