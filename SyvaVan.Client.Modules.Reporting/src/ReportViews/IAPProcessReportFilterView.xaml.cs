/*
 * IAP process report filter view, exported to MEF by contract name and bound to the filter view
 * model it imports.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("IAPProcessReportFilterView")]
    public partial class IAPProcessReportFilterView : UserControl
    {
        public IAPProcessReportFilterView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IIAPProcessReportFilterViewModel ViewModel
        {
            // Bindings in the XAML read from the view model assigned here.
            set { this.DataContext = value; }
        }
    }
}
