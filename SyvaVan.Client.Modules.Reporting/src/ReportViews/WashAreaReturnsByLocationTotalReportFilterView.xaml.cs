/*
 * Exported as "WashAreaReturnsByLocationTotalReportFilterView". Construction loads the XAML, and
 * MEF then imports the filter view model that serves as the control's binding source.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("WashAreaReturnsByLocationTotalReportFilterView")]
    public partial class WashAreaReturnsByLocationTotalReportFilterView : UserControl
    {
        public WashAreaReturnsByLocationTotalReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IWashAreaReturnsByLocationTotalReportFilterViewModel ViewModel
        {
            // The only effect of this import is to set DataContext to the filter model, which
            // child elements inherit.
            set { DataContext = value; }
        }
    }
}
