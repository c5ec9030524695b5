/*
 * Filter screen for the pack decon cert report; MEF constructs it by contract name, the XAML loads
 * first, and the imported filter view model then becomes its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for PackDeconCertReportFilterView.xaml
    /// </summary>
    [Export("PackDeconCertReportFilterView")]
    public partial class PackDeconCertReportFilterView : UserControl
    {
        public PackDeconCertReportFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Required import: composition fails if no matching view model is exported.
        /// </summary>
        [Import]
        public SyvaVan.Client.Modules.Reporting.ReportViewModels.IPackDeconCertReportFilterViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
