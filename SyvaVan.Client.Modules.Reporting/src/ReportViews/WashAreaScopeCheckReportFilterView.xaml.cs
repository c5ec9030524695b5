/*
 * Exported as "WashAreaScopeCheckReportFilterView". MEF runs the constructor, which loads the
 * XAML, and then supplies the filter view model that the bindings use.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("WashAreaScopeCheckReportFilterView")]
    public partial class WashAreaScopeCheckReportFilterView : UserControl
    {
        public WashAreaScopeCheckReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IWashAreaScopeCheckReportFilterViewModel ViewModel
        {
            // Setting DataContext here hands the filter model to the XAML bindings; nothing reads
            // it back through this property.
            set { DataContext = value; }
        }
    }
}
