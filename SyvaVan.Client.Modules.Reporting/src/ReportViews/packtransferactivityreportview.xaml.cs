/*
 * Report screen for pack transfer activity, exported by contract name and bound to its imported
 * report view model after InitializeComponent builds the visual tree.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for PackTransferActivityReportView.xaml
    /// </summary>
    [Export("PackTransferActivityReportView")]
    public partial class PackTransferActivityReportView : UserControl
    {
        public PackTransferActivityReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Composition fails here if no export matches the interface.
        /// </summary>
        [Import]
        public SyvaVan.Client.Modules.Reporting.ReportViewModels.IPackTransferActivityReportViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
