/*
 * Report screen for despatch transfers, whose XAML bindings read from the view model that MEF
 * injects through the write-only ViewModel property.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for DespatchTransferReportView.xaml
    /// </summary>
    [Export("DespatchTransferReportView")]
    public partial class DespatchTransferReportView : UserControl
    {
        /// <summary>
        /// Loads the XAML first, so named elements exist before the import is satisfied.
        /// </summary>
        public DespatchTransferReportView()
        {
            InitializeComponent();
        }

        [Import]
        public SyvaVan.Client.Modules.Reporting.ReportViewModels.IDespatchTransferReportViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
