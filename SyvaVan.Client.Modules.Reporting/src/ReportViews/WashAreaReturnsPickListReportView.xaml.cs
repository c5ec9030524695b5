/*
 * Report view that builds its XAML and binds it to the view model MEF injects after construction.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for WashAreaReturnsPickListReportView.xaml
    /// </summary>
    [Export("WashAreaReturnsPickListReportView")]
    public partial class WashAreaReturnsPickListReportView : UserControl
    {
        public WashAreaReturnsPickListReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IWashAreaReturnsPickListReportViewModel ViewModel
        {
            set
            {
                // This overrides any inherited DataContext, so bindings read from the injected
                // view model rather than from a parent's.
                DataContext = value;
            }
        }
    }
}
