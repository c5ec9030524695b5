/*
 * Work order history report view. MEF exports it by contract name and supplies its view model
 * through an import.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("WorkOrderHistoryReportView")]
    public partial class WorkOrderHistoryReportView : UserControl
    {
        public WorkOrderHistoryReportView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF assigns this during composition, making the view model the XAML binding source.
        /// </summary>
        [Import]
        public IWorkOrderHistoryReportViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
