/*
 * Hosts the current missing items report filter screen; MEF finds it by its exported name and
 * supplies its view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("CurrentMissingItemsReportFilterView")]
    public partial class CurrentMissingItemsReportFilterView : UserControl
    {
        public CurrentMissingItemsReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public ICurrentMissingItemsReportFilterViewModel ViewModel
        {
            // The imported view model becomes DataContext, so the XAML bindings resolve against
            // it.
            set { DataContext = value; }
        }
    }
}
