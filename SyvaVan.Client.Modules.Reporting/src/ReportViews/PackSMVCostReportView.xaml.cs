/*
 * Shows the pack SMV cost report, exported by its string name, bound to an injected view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("PackSMVCostReportView")]
    public partial class PackSMVCostReportView : UserControl
    {
        public PackSMVCostReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackSMVCostReportViewModel ViewModel
        {
            // DataContext receives the view model for the XAML bindings.
            set { DataContext = value; }
        }
    }
}
