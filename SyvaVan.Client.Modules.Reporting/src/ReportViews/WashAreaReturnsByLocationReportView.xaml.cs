/*
 * WPF user control exported to MEF by contract name that shows wash-area returns grouped by
 * location, with the injected view model serving as its data context.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;

using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("WashAreaReturnsByLocationReportView")]
    public partial class WashAreaReturnsByLocationReportView : UserControl
    {
        public WashAreaReturnsByLocationReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IWashAreaReturnsByLocationReportViewModel ViewModel
        {
            // Assigning DataContext makes every XAML binding in this control resolve against the
            // imported view model.
            set
            {
                this.DataContext = value;
            }
        }
    }
}
