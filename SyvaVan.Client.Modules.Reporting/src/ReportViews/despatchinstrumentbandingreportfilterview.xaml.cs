/*
 * Filter screen for despatch instrument banding, exported to MEF under a string contract so it can
 * be resolved by that name, then bound to its imported filter view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for DespatchInstrumentBandingReportFilterView.xaml
    /// </summary>
    [Export("DespatchInstrumentBandingReportFilterView")]
    public partial class DespatchInstrumentBandingReportFilterView : UserControl
    {
        public DespatchInstrumentBandingReportFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Bindings declared in the XAML have no source until this setter runs and assigns
        /// DataContext.
        /// </summary>
        [Import]
        public SyvaVan.Client.Modules.Reporting.ReportViewModels.IDespatchInstrumentBandingReportFilterViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
