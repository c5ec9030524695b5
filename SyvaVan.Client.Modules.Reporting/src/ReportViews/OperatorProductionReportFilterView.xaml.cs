/*
 * Filter control whose bindings target a filter view model that MEF injects through a write-only
 * property.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for OperatorProductionReportFilterView.xaml
    /// </summary>
    [Export("OperatorProductionReportFilterView")]
    public partial class OperatorProductionReportFilterView : UserControl
    {
        public OperatorProductionReportFilterView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The setter only stores the value in DataContext, and this control keeps no other
        /// reference to the view model.
        /// </summary>
        [Import]
        public IOperatorProductionReportFilterViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
