/*
 * Wash area content report filter view, exported to MEF by contract name and bound to an injected
 * filter view model.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("WashAreaContentReportFilterView")]
    public partial class WashAreaContentReportFilterView : UserControl
    {
        public WashAreaContentReportFilterView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IWashAreaContentReportFilterViewModel ViewModel
        {
            // Makes the imported filter view model the source of the XAML bindings.
            set { this.DataContext = value; }
        }
    }
}
