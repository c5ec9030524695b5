/*
 * Filter panel for the SLA process report, created via its named MEF export and bound to an
 * injected filter view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;


namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for SLAProcessReportFilterView.xaml
    /// </summary>
    [Export("SLAProcessReportFilterView")]
    public partial class SLAProcessReportFilterView : UserControl
    {
        public SLAProcessReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public ISLAProcessReportFilterViewModel ViewModel
        {
            // MEF assigns this after the constructor has loaded the XAML.
            set { this.DataContext = value; }
        }
    }
}
