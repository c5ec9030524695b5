/*
 * Shows the daily machine report, exported under its name for lookup, with the view model injected
 * by MEF.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("DailyMachineReportView")]
    public partial class DailyMachineReportView : UserControl
    {
        public DailyMachineReportView()
        {
            // Builds the XAML content before MEF satisfies the property import below.
            InitializeComponent();
        }

        [Import]
        public IDailyMachineReportViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
