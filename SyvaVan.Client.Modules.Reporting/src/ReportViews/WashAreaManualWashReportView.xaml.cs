/*
 * Report view whose only logic sets the MEF-provided view model as DataContext for the XAML
 * defined alongside it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for WashAreaManualWashReportView.xaml
    /// </summary>
    [Export("WashAreaManualWashReportView")]
    public partial class WashAreaManualWashReportView : UserControl
    {
        public WashAreaManualWashReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reassigning this replaces the binding source for the whole control tree.
        /// </summary>
        [Import]
        public IWashAreaManualWashReportViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
