/*
 * Report view exported by contract name whose one behaviour is binding the imported view model as
 * DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for OperatorProductionHoursReportView.xaml
    /// </summary>
    [Export("OperatorProductionHoursReportView")]
    public partial class OperatorProductionHoursReportView : UserControl
    {
        /// <summary>
        /// InitializeComponent builds the named elements from the XAML, and until it runs they are
        /// null.
        /// </summary>
        public OperatorProductionHoursReportView()
        {
            InitializeComponent();
        }


        [Import]
        public IOperatorProductionHoursReportViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
