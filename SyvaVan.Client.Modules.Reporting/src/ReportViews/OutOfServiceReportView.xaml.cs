/*
 * Shows the out of service report, exported by name, with its view model set by MEF.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("OutOfServiceReportView")]
    public partial class OutOfServiceReportView : UserControl
    {
        public OutOfServiceReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IOutOfServiceReportViewModel ViewModel
        {
            // Bindings in the XAML resolve against the view model assigned here.
            set { DataContext = value; }
        }
    }
}
