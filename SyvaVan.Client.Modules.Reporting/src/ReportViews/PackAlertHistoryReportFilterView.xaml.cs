/*
 * Filter view that MEF finds by its contract string and wires to an imported filter view model
 * through DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for PackAlertHistoryReportFilterView.xaml
    /// </summary>
    [Export("PackAlertHistoryReportFilterView")]
    public partial class PackAlertHistoryReportFilterView : UserControl
    {
        public PackAlertHistoryReportFilterView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Bindings in the XAML resolve against whatever object MEF assigns here.
        /// </summary>
        [Import]
        public IPackAlertHistoryReportFilterViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
