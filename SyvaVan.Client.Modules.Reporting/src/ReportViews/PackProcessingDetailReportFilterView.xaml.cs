/*
 * Filter panel for the pack processing detail report, exported to MEF under a named contract so it
 * can be requested by that string.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;


namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for PackProcessingDetailReportFilterView.xaml
    /// </summary>
    [Export("PackProcessingDetailReportFilterView")]
    public partial class PackProcessingDetailReportFilterView : UserControl
    {
        public PackProcessingDetailReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackProcessingDetailReportFilterViewModel ViewModel
        {
            // Setting DataContext here makes the filter controls bind to the injected view model.
            set { this.DataContext = value; }
        }
    }
}
