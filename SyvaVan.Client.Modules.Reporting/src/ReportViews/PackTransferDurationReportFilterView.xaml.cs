/*
 * Shows the pack transfer duration filter; MEF resolves it by name and supplies its view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("PackTransferDurationReportFilterView")]
    public partial class PackTransferDurationReportFilterView : UserControl
    {
        public PackTransferDurationReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackTransferDurationReportFilterViewModel ViewModel
        {
            // The injected view model is stored as DataContext for the bindings.
            set { DataContext = value; }
        }
    }
}
