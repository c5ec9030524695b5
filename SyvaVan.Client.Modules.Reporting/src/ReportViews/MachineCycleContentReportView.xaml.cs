/*
 * Shows the machine cycle content report, exported by name, with its view model injected by MEF.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("MachineCycleContentReportView")]
    public partial class MachineCycleContentReportView : UserControl
    {
        /// <summary>
        /// Only loads the XAML; the view model arrives through the import below.
        /// </summary>
        public MachineCycleContentReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IMachineCycleContentReportViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
