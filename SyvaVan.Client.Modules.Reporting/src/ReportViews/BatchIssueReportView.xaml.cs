/*
 * MEF-exported WPF control; its imported view model is assigned as the DataContext that its XAML
 * bindings use.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("BatchIssueReportView")]
    public partial class BatchIssueReportView : UserControl
    {
        /// <summary>
        /// This runs before any import is set, so the markup is built before a view model exists.
        /// </summary>
        public BatchIssueReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IBatchIssueReportViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
