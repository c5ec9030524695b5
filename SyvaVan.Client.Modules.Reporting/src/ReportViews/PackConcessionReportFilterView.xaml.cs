/*
 * Filter panel for the pack concession report: MEF creates it under a string contract name and
 * injects its view model, which becomes the binding source.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;


namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for PackConcessionReportFilterView.xaml
    /// </summary>
    [Export("PackConcessionReportFilterView")]
    public partial class PackConcessionReportFilterView : UserControl
    {
        public PackConcessionReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackConcessionReportFilterViewModel ViewModel
        {
            // Write-only; MEF fills it after construction.
            set { this.DataContext = value; }
        }
    }
}
