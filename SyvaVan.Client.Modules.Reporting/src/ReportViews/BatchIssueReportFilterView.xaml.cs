/*
 * Exported WPF user control that receives its view model through MEF and binds its markup to that
 * view model.
 */
using System.ComponentModel.Composition;

using System.Windows.Controls;

using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("BatchIssueReportFilterView")]
    public partial class BatchIssueReportFilterView : UserControl
    {
        public BatchIssueReportFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Until MEF sets this, bindings that rely on the DataContext have no source to read from.
        /// </summary>
        [Import]
        public IBatchIssueReportFilterViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
