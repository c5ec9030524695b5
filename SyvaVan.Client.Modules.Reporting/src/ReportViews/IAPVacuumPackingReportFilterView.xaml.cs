/*
 * Shows the IAP vacuum packing filter; MEF resolves it by name and sets its view model as the
 * binding source.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("IAPVacuumPackingReportFilterView")]
    public partial class IAPVacuumPackingReportFilterView : UserControl
    {
        /// <summary>
        /// Loads the XAML-defined controls; MEF attaches the view model afterwards.
        /// </summary>
        public IAPVacuumPackingReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IIAPVacuumPackingReportFilterViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
