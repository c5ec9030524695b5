/*
 * Filter screen for the return offsite duration report, resolved from MEF by contract name and
 * data-bound to the filter view model the container imports after construction.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for ReturnOffsiteDurationReportFilterView.xaml
    /// </summary>
    [Export("ReturnOffsiteDurationReportFilterView")]
    public partial class ReturnOffsiteDurationReportFilterView : UserControl
    {
        public ReturnOffsiteDurationReportFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The setter is the only link in this class between the view and its view model.
        /// </summary>
        [Import]
        public SyvaVan.Client.Modules.Reporting.ReportViewModels.IReturnOffsiteDurationReportFilterViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
