/*
 * Report view that loads its XAML layout and takes an MEF-imported view model as the DataContext
 * for its bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for TheatrePatientSummaryReportView.xaml
    /// </summary>
    [Export("TheatrePatientSummaryReportView")]
    public partial class TheatrePatientSummaryReportView : UserControl
    {
        public TheatrePatientSummaryReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Without a matching export, composition fails rather than leaving DataContext unset.
        /// </summary>
        [Import]
        public ITheatrePatientSummaryReportViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
