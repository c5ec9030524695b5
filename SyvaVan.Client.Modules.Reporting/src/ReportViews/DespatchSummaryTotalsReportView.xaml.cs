/*
 * Exported WPF control that binds its XAML to a view model MEF injects into its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("DespatchSummaryTotalsReportView")]
    public partial class DespatchSummaryTotalsReportView : UserControl
    {
        /// <summary>
        /// Composition creates the control here first and sets the ViewModel import afterwards, so
        /// bindings start without a source.
        /// </summary>
        public DespatchSummaryTotalsReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IDespatchSummaryTotalsReportViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
