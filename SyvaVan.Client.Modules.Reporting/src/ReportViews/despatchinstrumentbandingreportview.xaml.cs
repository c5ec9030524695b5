/*
 * Report screen for despatch instrument banding, built from its XAML in the constructor and
 * data-bound to the view model the container imports.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for DespatchInstrumentBandingReportView.xaml
    /// </summary>
    [Export("DespatchInstrumentBandingReportView")]
    public partial class DespatchInstrumentBandingReportView : UserControl
    {
        public DespatchInstrumentBandingReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The import is required, so composing this view fails if no matching view model is
        /// exported.
        /// </summary>
        [Import]
        public SyvaVan.Client.Modules.Reporting.ReportViewModels.IDespatchInstrumentBandingReportViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
