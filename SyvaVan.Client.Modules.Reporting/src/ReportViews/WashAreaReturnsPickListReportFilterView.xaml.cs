/*
 * Filter view that MEF locates by its contract name, exposing only a setter that hands the
 * imported filter view model to DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for WashAreaReturnsPickListReportFilterView.xaml
    /// </summary>
    [Export("WashAreaReturnsPickListReportFilterView")]
    public partial class WashAreaReturnsPickListReportFilterView : UserControl
    {
        /// <summary>
        /// This runs before the import is satisfied, so no view model exists during
        /// InitializeComponent.
        /// </summary>
        public WashAreaReturnsPickListReportFilterView()
        {
            InitializeComponent();
        }


        [Import]
        public IWashAreaReturnsPickListReportFilterViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
