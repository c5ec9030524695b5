/*
 * Filter panel for the pack version history report, created through its named MEF export with its
 * view model injected as the binding source.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for PackVersionHistoryReportFilterView.xaml
    /// </summary>
    [Export("PackVersionHistoryReportFilterView")]
    public partial class PackVersionHistoryReportFilterView : UserControl
    {
        public PackVersionHistoryReportFilterView()
        {
            // Builds the XAML element tree; the DataContext set later flows down to it.
            InitializeComponent();
        }

        [Import]
        public IPackVersionHistoryReportFilterViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
