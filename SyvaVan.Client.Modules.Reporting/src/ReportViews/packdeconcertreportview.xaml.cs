/*
 * Report screen for pack decon certs, whose bindings resolve against the view model MEF injects
 * after construction.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for PackDeconCertReportView.xaml
    /// </summary>
    [Export("PackDeconCertReportView")]
    public partial class PackDeconCertReportView : UserControl
    {
        public PackDeconCertReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only this setter stores the view model; there is no backing field.
        /// </summary>
        [Import]
        public SyvaVan.Client.Modules.Reporting.ReportViewModels.IPackDeconCertReportViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
