/*
 * Filter screen for the despatch transfer report, created by MEF under a string contract and given
 * its filter view model as DataContext once construction finishes.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for DespatchTransferReportFilterView.xaml
    /// </summary>
    [Export("DespatchTransferReportFilterView")]
    public partial class DespatchTransferReportFilterView : UserControl
    {
        public DespatchTransferReportFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Within this class, this setter is the single place the view model is stored.
        /// </summary>
        [Import]
        public SyvaVan.Client.Modules.Reporting.ReportViewModels.IDespatchTransferReportFilterViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
