/*
 * Filter view for the pack priority history report; MEF exports it by name and imports the filter
 * view model it binds to.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("PackPriorityHistoryReportFilterView")]
    public partial class PackPriorityHistoryReportFilterView : UserControl
    {
        public PackPriorityHistoryReportFilterView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IPackPriorityHistoryReportFilterViewModel ViewModel
        {
            // The filter view model set here feeds every binding in the XAML.
            set { this.DataContext = value; }
        }
    }
}
