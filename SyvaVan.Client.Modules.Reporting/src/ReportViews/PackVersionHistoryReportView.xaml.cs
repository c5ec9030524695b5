/*
 * Displays the pack version history report as a user control whose data context is the view model
 * MEF imports into it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for PackVersionHistoryReportView.xaml
    /// </summary>
    [Export("PackVersionHistoryReportView")]
    public partial class PackVersionHistoryReportView : UserControl
    {
        public PackVersionHistoryReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Satisfied by the container after construction, not in the constructor.
        /// </summary>
        [Import]
        public IPackVersionHistoryReportViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
