/*
 * Shows the pack concession report; the XAML is loaded in the constructor and the MEF-imported
 * view model then serves as its data context.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for PackConcessionReportView.xaml
    /// </summary>
    [Export("PackConcessionReportView")]
    public partial class PackConcessionReportView : UserControl
    {
        public PackConcessionReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resolved by type from the MEF container.
        /// </summary>
        [Import]
        public IPackConcessionReportViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
