/*
 * Exported under "WashAreaScopeCheckReportView", which matches Views.WashAreaScopeCheckReportView.
 * The constructor builds the XAML, and MEF then injects the view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("WashAreaScopeCheckReportView")]
    public partial class WashAreaScopeCheckReportView : UserControl
    {
        public WashAreaScopeCheckReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IWashAreaScopeCheckReportViewModel ViewModel
        {
            // The imported view model becomes DataContext, and every binding in this control
            // resolves against it.
            set { DataContext = value; }
        }
    }
}
