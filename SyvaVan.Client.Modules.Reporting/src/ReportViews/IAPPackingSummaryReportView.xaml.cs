/*
 * Report control that takes its view model from an MEF property import and uses it as the binding
 * source.
 */
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;
using System.ComponentModel.Composition;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for IAPPackingSummaryReportView.xaml
    /// </summary>
    [Export("IAPPackingSummaryReportView")]
    public partial class IAPPackingSummaryReportView : UserControl
    {
        public IAPPackingSummaryReportView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Assigning DataContext here also reaches child elements that have no DataContext of their
        /// own.
        /// </summary>
        [Import]
        public IIAPPackingSummaryReportViewModel ViewModel { set { DataContext = value; } }
    }
}
