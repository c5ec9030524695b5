/*
 * Shows the pack alert report, looked up by export name, bound to a view model from MEF.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("PackAlertReportView")]
    public partial class PackAlertReportView : UserControl
    {
        public PackAlertReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackAlertReportViewModel ViewModel
        {
            // Setting DataContext connects the XAML to the view model.
            set { DataContext = value; }
        }
    }
}
