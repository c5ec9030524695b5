/*
 * Filter view for the item action history report. MEF exports it by name and injects the filter
 * view model it binds to.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("ItemActionHistoryReportFilterView")]
    public partial class ItemActionHistoryReportFilterView : UserControl
    {
        public ItemActionHistoryReportFilterView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IItemActionHistoryReportFilterViewModel ViewModel
        {
            // The injected filter view model becomes DataContext, so the XAML filter bindings
            // resolve against it.
            set { this.DataContext = value; }
        }
    }
}
