/*
 * Report screen for pack lock history, built from XAML in the constructor and bound to the report
 * view model that the container imports.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for PackLockHistoryReportView.xaml
    /// </summary>
    [Export("PackLockHistoryReportView")]
    public partial class PackLockHistoryReportView : UserControl
    {
        public PackLockHistoryReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only; read the view model through DataContext if needed.
        /// </summary>
        [Import]
        public SyvaVan.Client.Modules.Reporting.ReportViewModels.IPackLockHistoryReportViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
