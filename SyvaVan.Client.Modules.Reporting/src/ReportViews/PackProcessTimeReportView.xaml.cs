/*
 * Displays the pack process time report, pairing its XAML layout with a view model supplied
 * through MEF property injection.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;


namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for PackProcessTimeReportView.xaml
    /// </summary>
    [Export("PackProcessTimeReportView")]
    public partial class PackProcessTimeReportView : UserControl
    {
        public PackProcessTimeReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackProcessTimeReportViewModel ViewModel
        {
            // The view keeps no reference to the view model beyond DataContext.
            set { this.DataContext = value; }
        }

    }
}
