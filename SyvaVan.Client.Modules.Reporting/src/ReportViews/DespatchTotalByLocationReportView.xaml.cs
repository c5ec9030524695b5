/*
 * Shows the despatch total by location report; MEF locates it by name and injects the view model
 * it displays.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("DespatchTotalByLocationReportView")]
    public partial class DespatchTotalByLocationReportView : UserControl
    {
        public DespatchTotalByLocationReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IDespatchTotalByLocationReportViewModel ViewModel
        {
            // Setting DataContext connects the XAML bindings to the view model.
            set { DataContext = value; }
        }
    }
}
