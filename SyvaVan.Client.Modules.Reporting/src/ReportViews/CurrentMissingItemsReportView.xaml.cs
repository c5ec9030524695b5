/*
 * Hosts the current missing items report; MEF creates it by contract name, then fills in the
 * imported view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("CurrentMissingItemsReportView")]
    public partial class CurrentMissingItemsReportView : UserControl
    {
        public CurrentMissingItemsReportView()
        {
            InitializeComponent();
        }

        [Import]
        public ICurrentMissingItemsReportViewModel ViewModel
        {
            // Setting DataContext here points the XAML bindings at the view model.
            set { DataContext = value; }
        }
    }
}
