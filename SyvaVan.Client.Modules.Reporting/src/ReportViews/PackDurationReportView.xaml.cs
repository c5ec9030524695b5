/*
 * Shows the pack duration report; MEF looks it up by name and injects the view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("PackDurationReportView")]
    public partial class PackDurationReportView : UserControl
    {
        /// <summary>
        /// Loads the XAML; the view model is attached later through the import.
        /// </summary>
        public PackDurationReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackDurationReportViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
