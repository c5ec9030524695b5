/*
 * Shows the pack weekly production report, exported to MEF by name and bound to whichever view
 * model the container supplies.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;


namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for PackWeeklyProductionReportView.xaml
    /// </summary>
    [Export("PackWeeklyProductionReportView")]
    public partial class PackWeeklyProductionReportView : UserControl
    {
        public PackWeeklyProductionReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackWeeklyProductionReportViewModel ViewModel
        {
            // Each assignment replaces the previous data context, rebinding the view.
            set{   this.DataContext = value;}
        }
    }
}
