/*
 * Shows the pack duration filter, exported under its name, with MEF supplying the filter view
 * model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("PackDurationReportFilterView")]
    public partial class PackDurationReportFilterView : UserControl
    {
        public PackDurationReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackDurationReportFilterViewModel ViewModel
        {
            // The view model is kept as DataContext so the bindings can reach it.
            set { DataContext = value; }
        }
    }
}
