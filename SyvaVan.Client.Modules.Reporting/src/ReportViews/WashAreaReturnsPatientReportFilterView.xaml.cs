/*
 * Filter view whose constructor loads the XAML, after which MEF property injection supplies the
 * filter view model used as DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for WashAreaReturnsPatientReportFilterView.xaml
    /// </summary>
    [Export("WashAreaReturnsPatientReportFilterView")]
    public partial class WashAreaReturnsPatientReportFilterView : UserControl
    {
        public WashAreaReturnsPatientReportFilterView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// This requires exactly one export of the interface, and missing or duplicate exports fail
        /// composition.
        /// </summary>
        [Import]
        public IWashAreaReturnsPatientReportFilterViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
