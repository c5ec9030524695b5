/*
 * Wash area status report filter view, exported to MEF by contract name, with its imported filter
 * view model as DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("WashAreaStatusReportFilterView")]
    public partial class WashAreaStatusReportFilterView : UserControl
    {
        public WashAreaStatusReportFilterView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IWashAreaStatusReportFilterViewModel ViewModel
        {
            // XAML bindings resolve against the filter view model assigned here.
            set { this.DataContext = value; }
        }
    }
}
