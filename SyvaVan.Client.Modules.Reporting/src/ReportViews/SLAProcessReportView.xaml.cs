/*
 * Displays the SLA process report; the XAML layout binds to the view model that MEF injects
 * through this write-only property.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;


namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for SLAProcessReportView.xaml
    /// </summary>
    [Export("SLAProcessReportView")]
    public partial class SLAProcessReportView : UserControl
    {
        public SLAProcessReportView()
        {
            // Generated method that parses the paired XAML file.
            InitializeComponent();
        }

        [Import]
        public ISLAProcessReportViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
