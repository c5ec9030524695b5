/*
 * IAP packing report filter view, exported to MEF by contract name, with its injected filter view
 * model as DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("IAPPackingReportFilterView")]
    public partial class IAPPackingReportFilterView : UserControl
    {
        public IAPPackingReportFilterView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IIAPPackingReportFilterViewModel ViewModel
        {
            // Hands the imported filter view model to the XAML bindings.
            set { this.DataContext = value; }
        }
    }
}
