/*
 * Shows the machine cycle content filter; MEF locates it by name and supplies the view model it
 * binds to.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("MachineCycleContentReportFilterView")]
    public partial class MachineCycleContentReportFilterView : UserControl
    {
        public MachineCycleContentReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IMachineCycleContentReportFilterViewModel ViewModel
        {
            // DataContext takes the injected view model so the bindings resolve against it.
            set { DataContext = value; }
        }
    }
}
