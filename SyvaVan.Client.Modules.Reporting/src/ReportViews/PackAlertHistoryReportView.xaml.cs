/*
 * Report view whose code only builds the XAML and accepts an MEF-imported view model as
 * DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for PackAlertHistoryReportView.xaml
    /// </summary>
    [Export("PackAlertHistoryReportView")]
    public partial class PackAlertHistoryReportView : UserControl
    {
        public PackAlertHistoryReportView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Before composition sets this, DataContext is inherited from the parent element, if there
        /// is one.
        /// </summary>
        [Import]
        public IPackAlertHistoryReportViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
