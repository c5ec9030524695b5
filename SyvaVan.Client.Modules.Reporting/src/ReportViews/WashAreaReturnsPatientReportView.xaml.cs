/*
 * Report view tying its XAML to a view model that MEF delivers through the write-only ViewModel
 * property.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for WashAreaReturnsPatientReportView.xaml
    /// </summary>
    [Export("WashAreaReturnsPatientReportView")]
    public partial class WashAreaReturnsPatientReportView : UserControl
    {
        public WashAreaReturnsPatientReportView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Child elements inherit this DataContext unless they set their own.
        /// </summary>
        [Import]
        public IWashAreaReturnsPatientReportViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
