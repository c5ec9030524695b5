/*
 * Report screen for operator production by date, exported by name to MEF and bound through
 * DataContext to the report view model the container imports.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for OperatorProductionDateReportView.xaml
    /// </summary>
    [Export("OperatorProductionDateReportView")]
    public partial class OperatorProductionDateReportView : UserControl
    {
        public OperatorProductionDateReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assigning a new view model later re-targets every inherited binding in the control at
        /// once.
        /// </summary>
        [Import]
        public SyvaVan.Client.Modules.Reporting.ReportViewModels.IOperatorProductionDateReportViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
