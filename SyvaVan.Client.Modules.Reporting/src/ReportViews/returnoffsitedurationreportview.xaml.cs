/*
 * Report screen for return offsite duration; its XAML loads in the constructor and its bindings
 * then read from the imported report view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for ReturnOffsiteDurationReportView.xaml
    /// </summary>
    [Export("ReturnOffsiteDurationReportView")]
    public partial class ReturnOffsiteDurationReportView : UserControl
    {
        public ReturnOffsiteDurationReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DataContext flows to child elements, so they bind to this view model without their own
        /// source.
        /// </summary>
        [Import]
        public SyvaVan.Client.Modules.Reporting.ReportViewModels.IReturnOffsiteDurationReportViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
