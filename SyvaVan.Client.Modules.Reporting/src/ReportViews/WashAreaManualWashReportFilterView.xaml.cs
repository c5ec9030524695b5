/*
 * Filter control exported under a string contract, with MEF injecting the filter view model that
 * becomes DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for WashAreaManualWashReportFilterView.xaml
    /// </summary>
    [Export("WashAreaManualWashReportFilterView")]
    public partial class WashAreaManualWashReportFilterView : UserControl
    {
        public WashAreaManualWashReportFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The import runs after construction, so the XAML is already loaded when the bindings
        /// receive this source.
        /// </summary>
        [Import]
        public IWashAreaManualWashReportFilterViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
