/*
 * Wash area status report view that MEF exports by name and binds to the view model it imports.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("WashAreaStatusReportView")]
    public partial class WashAreaStatusReportView : UserControl
    {
        public WashAreaStatusReportView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Write-only import; MEF sets it and it overwrites DataContext.
        /// </summary>
        [Import]
        public IWashAreaStatusReportViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
