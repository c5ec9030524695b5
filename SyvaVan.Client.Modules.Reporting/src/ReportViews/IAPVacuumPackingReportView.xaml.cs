/*
 * Shows the IAP vacuum packing report, exported by name, bound to the view model MEF imports.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("IAPVacuumPackingReportView")]
    public partial class IAPVacuumPackingReportView : UserControl
    {
        public IAPVacuumPackingReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IIAPVacuumPackingReportViewModel ViewModel
        {
            // Assigning DataContext lets the XAML bind to the view model's members.
            set { DataContext = value; }
        }
    }
}
