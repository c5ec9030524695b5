/*
 * Despatch issue report filter view that MEF exports under a contract name and wires to an
 * imported filter view model.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("DespatchIssueReportFilterView")]
    public partial class DespatchIssueReportFilterView : UserControl
    {
        public DespatchIssueReportFilterView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IDespatchIssueReportFilterViewModel ViewModel
        {
            // Assigning DataContext makes the XAML bindings resolve against the injected filter
            // view model.
            set { this.DataContext = value; }
        }
    }
}
