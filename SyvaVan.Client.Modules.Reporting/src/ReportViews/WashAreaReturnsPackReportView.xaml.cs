/*
 * WPF user control exported to MEF by contract name that shows the wash-area returns pack report,
 * bound through DataContext to an injected view model.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;

using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("WashAreaReturnsPackReportView")]
    public partial class WashAreaReturnsPackReportView : UserControl
    {
        public WashAreaReturnsPackReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IWashAreaReturnsPackReportViewModel ViewModel
        {
            set
            {
                // The property is write-only, so callers read the view model back from
                // DataContext.
                this.DataContext = value;
            }
        }
    }
}
