/*
 * Filter panel for the pack process time report; MEF builds it from its named export, then sets
 * the imported view model as the data context.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for PackProcessTimeReportFilterView.xaml
    /// </summary>
    [Export("PackProcessTimeReportFilterView")]
    public partial class PackProcessTimeReportFilterView : UserControl
    {
        public PackProcessTimeReportFilterView()
        {
            // Loads the XAML-defined controls before any import is applied.
            InitializeComponent();
        }

        [Import]
        public IPackProcessTimeReportFilterViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
