/*
 * Report view that loads its XAML and then receives a view model from MEF, used as the data source
 * for bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for OperatorProductionReportView.xaml
    /// </summary>
    [Export("OperatorProductionReportView")]
    public partial class OperatorProductionReportView : UserControl
    {
        public OperatorProductionReportView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// This property is write-only, so neither MEF nor callers can read the value back from it.
        /// </summary>
        [Import]
        public IOperatorProductionReportViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
