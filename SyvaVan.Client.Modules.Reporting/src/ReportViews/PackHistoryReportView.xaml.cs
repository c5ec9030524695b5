/*
 * WPF user control exported to MEF by contract name that shows the pack history report, with an
 * injected view model as its binding source.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;

using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("PackHistoryReportView")]
    public partial class PackHistoryReportView : UserControl
    {
        public PackHistoryReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackHistoryReportViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
