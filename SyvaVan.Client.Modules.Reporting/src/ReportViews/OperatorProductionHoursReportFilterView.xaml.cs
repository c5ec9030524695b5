/*
 * Filter view composed by MEF: the XAML loads in the constructor and the injected view model later
 * becomes DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for OperatorProductionHoursReportFilterView.xaml
    /// </summary>
    [Export("OperatorProductionHoursReportFilterView")]
    public partial class OperatorProductionHoursReportFilterView : UserControl
    {
        public OperatorProductionHoursReportFilterView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Each assignment replaces the DataContext, so every inheriting element binds to the new
        /// view model.
        /// </summary>
        [Import]
        public IOperatorProductionHoursReportFilterViewModel ViewModel
        {
            set { DataContext = value; }
        }


    }
}
