/*
 * Shows the despatch cost by location report; MEF resolves it by the exported string and injects
 * its view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("DespatchCostByLocationReportView")]
    public partial class DespatchCostByLocationReportView : UserControl
    {
        public DespatchCostByLocationReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Filled by MEF after construction; this property is write-only, and its value lives on as
        /// DataContext.
        /// </summary>
        [Import]
        public IDespatchCostByLocationReportViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
