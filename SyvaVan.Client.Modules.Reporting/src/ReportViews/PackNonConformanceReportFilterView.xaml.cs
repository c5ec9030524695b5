/*
 * Shows the pack non-conformance filter, exported by name, with MEF injecting the view model it
 * binds to.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("PackNonConformanceReportFilterView")]
    public partial class PackNonConformanceReportFilterView : UserControl
    {
        public PackNonConformanceReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackNonConformanceReportFilterViewModel ViewModel
        {
            // DataContext takes the view model, which is the binding source for the XAML.
            set { DataContext = value; }
        }
    }
}
