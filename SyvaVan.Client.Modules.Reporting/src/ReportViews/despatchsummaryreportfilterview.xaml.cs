/*
 * Filter screen for the despatch summary report; MEF exports it under its class-name string and,
 * after building it, pushes in the filter view model that its XAML binds to.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for DespatchSummaryReportFilterView.xaml
    /// </summary>
    [Export("DespatchSummaryReportFilterView")]
    public partial class DespatchSummaryReportFilterView : UserControl
    {
        public DespatchSummaryReportFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// No getter exists, so this property only feeds DataContext.
        /// </summary>
        [Import]
        public SyvaVan.Client.Modules.Reporting.ReportViewModels.IDespatchSummaryReportFilterViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
