/*
 * WPF control exported for MEF composition; its view model comes in through a property import and
 * reaches the XAML via DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("DespatchSummaryTotalsReportFilterView")]
    public partial class DespatchSummaryTotalsReportFilterView : UserControl
    {
        public DespatchSummaryTotalsReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IDespatchSummaryTotalsReportFilterViewModel ViewModel
        {
            // The control keeps no field of its own; DataContext is the only place the view model
            // is stored.
            set
            {
                this.DataContext = value;
            }
        }
    }
}
