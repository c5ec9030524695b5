/*
 * Filter screen for the pack lock history report, exported to MEF under its class-name string and
 * wired to its imported filter view model as the binding source.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for PackLockHistoryReportFilterView.xaml
    /// </summary>
    [Export("PackLockHistoryReportFilterView")]
    public partial class PackLockHistoryReportFilterView : UserControl
    {
        public PackLockHistoryReportFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs after the constructor, so XAML elements already exist when DataContext is set.
        /// </summary>
        [Import]
        public SyvaVan.Client.Modules.Reporting.ReportViewModels.IPackLockHistoryReportFilterViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
