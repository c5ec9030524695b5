/*
 * Exported under "WashAreaReturnsByLocationTotalReportView", the same string as
 * Views.WashAreaReturnsByLocationTotalReportView. The view model is injected once the XAML has
 * loaded.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("WashAreaReturnsByLocationTotalReportView")]
    public partial class WashAreaReturnsByLocationTotalReportView : UserControl
    {
        public WashAreaReturnsByLocationTotalReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IWashAreaReturnsByLocationTotalReportViewModel ViewModel
        {
            // This setter is write-only; it makes the imported view model the DataContext for
            // every binding in the control.
            set { DataContext = value; }
        }
    }
}
