/*
 * IAP packing report view that MEF exports by name; its imported view model is the binding source.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("IAPPackingReportView")]
    public partial class IAPPackingReportView : UserControl
    {
        public IAPPackingReportView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Write-only import that MEF sets during composition; it replaces the DataContext.
        /// </summary>
        [Import]
        public IIAPPackingReportViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
