/*
 * Filter panel for the pack weekly production report; MEF finds it by contract name, loads its
 * XAML in the constructor and then injects the view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;


namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for PackWeeklyProductionReportFilterView.xaml
    /// </summary>
    [Export("PackWeeklyProductionReportFilterView")]
    public partial class PackWeeklyProductionReportFilterView : UserControl
    {
        public PackWeeklyProductionReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackWeeklyProductionReportFilterViewModel ViewModel
        {
            // The injected object becomes the binding source for the filter's XAML bindings.
            set { this.DataContext = value; }
        }
    }
}
