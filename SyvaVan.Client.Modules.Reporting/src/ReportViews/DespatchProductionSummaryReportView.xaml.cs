/*
 * Despatch production summary report view. MEF exports it by contract name and injects the view
 * model it binds to.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("DespatchProductionSummaryReportView")]
    public partial class DespatchProductionSummaryReportView : UserControl
    {
        public DespatchProductionSummaryReportView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF injects this after construction, so bindings resolve only once composition has
        /// finished.
        /// </summary>
        [Import]
        public IDespatchProductionSummaryReportViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
