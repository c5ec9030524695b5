/*
 * User control registered with MEF under a string contract; its imported view model becomes the
 * source for its bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("DespatchIssueGroupedByLocationReportView")]
    public partial class DespatchIssueGroupedByLocationReportView : UserControl
    {
        public DespatchIssueGroupedByLocationReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// With a plain Import, MEF requires exactly one matching export of this interface and
        /// rejects composition otherwise.
        /// </summary>
        [Import]
        public IDespatchIssueGroupedByLocationReportViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
