/*
 * Pack non-conformance history report view, exported to MEF by contract name, with its imported
 * view model serving as the binding source.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("PackNonConformanceHistoryReportView")]
    public partial class PackNonConformanceHistoryReportView : UserControl
    {
        public PackNonConformanceHistoryReportView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Assigning the view model to DataContext lets each XAML binding reach its properties.
        /// </summary>
        [Import]
        public IPackNonConformanceHistoryReportViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
