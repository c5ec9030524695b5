/*
 * Shows the out of service report filter; MEF finds it by name and injects the view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("OutOfServiceReportFilterView")]
    public partial class OutOfServiceReportFilterView : UserControl
    {
        public OutOfServiceReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IOutOfServiceReportFilterViewModel ViewModel
        {
            // DataContext receives the view model so the XAML binds to it.
            set { DataContext = value; }
        }
    }
}
