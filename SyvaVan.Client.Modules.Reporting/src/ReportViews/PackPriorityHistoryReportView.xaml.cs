/*
 * Pack priority history report view that MEF exports by contract name and binds to its imported
 * view model.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("PackPriorityHistoryReportView")]
    public partial class PackPriorityHistoryReportView : UserControl
    {
        public PackPriorityHistoryReportView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF supplies this during composition; without it the bindings have no view model to
        /// resolve against.
        /// </summary>
        [Import]
        public IPackPriorityHistoryReportViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
