/*
 * Filter screen for the pack transfer activity report; MEF exports it by name and supplies the
 * filter view model that becomes DataContext for its XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for PackTransferActivityReportFilterView.xaml
    /// </summary>
    [Export("PackTransferActivityReportFilterView")]
    public partial class PackTransferActivityReportFilterView : UserControl
    {
        public PackTransferActivityReportFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replacing the view model re-points every inherited binding in the control.
        /// </summary>
        [Import]
        public SyvaVan.Client.Modules.Reporting.ReportViewModels.IPackTransferActivityReportFilterViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
