/*
 * Shows the pack alert filter; MEF exports it by name and injects the view model it binds to.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("PackAlertReportFilterView")]
    public partial class PackAlertReportFilterView : UserControl
    {
        public PackAlertReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackAlertReportFilterViewModel ViewModel
        {
            // Hands the imported view model to DataContext.
            set { DataContext = value; }
        }
    }
}
