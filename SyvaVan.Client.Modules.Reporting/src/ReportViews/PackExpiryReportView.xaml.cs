/*
 * User control for the pack expiry report, exported to MEF by name, whose bindings read from the
 * view model the container injects.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;


namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for PackExpiryReportView.xaml
    /// </summary>
    [Export("PackExpiryReportView")]
    public partial class PackExpiryReportView : UserControl
    {
        public PackExpiryReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackExpiryReportViewModel ViewModel
        {
            // Replacing the value re-evaluates every XAML binding against the new view model.
            set{   this.DataContext = value;}
        }
    }
}
