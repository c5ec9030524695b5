/*
 * Shows the pack SMV cost filter; MEF finds it by name and injects the filter view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("PackSMVCostReportFilterView")]
    public partial class PackSMVCostReportFilterView : UserControl
    {
        public PackSMVCostReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackSMVCostReportFilterViewModel ViewModel
        {
            // The view model becomes DataContext so the bindings resolve against it.
            set { DataContext = value; }
        }
    }
}
