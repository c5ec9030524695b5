/*
 * Despatch issue report view, found by MEF through its contract name; its imported view model
 * supplies the bound data.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("DespatchIssueReportView")]
    public partial class DespatchIssueReportView : UserControl
    {
        public DespatchIssueReportView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Set by MEF composition only; nothing can read the property back.
        /// </summary>
        [Import]
        public IDespatchIssueReportViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
