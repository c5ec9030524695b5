/*
 * WPF user control exported to MEF by contract name that holds the filter inputs for the wash-area
 * returns pack report, bound to an injected view model.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;

using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("WashAreaReturnsPackReportFilterView")]
    public partial class WashAreaReturnsPackReportFilterView : UserControl
    {
        public WashAreaReturnsPackReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IWashAreaReturnsPackReportFilterViewModel ViewModel
        {
            // MEF calls this setter during composition, after InitializeComponent has built the
            // visual tree.
            set
            {
                this.DataContext = value;
            }
        }
    }
}
