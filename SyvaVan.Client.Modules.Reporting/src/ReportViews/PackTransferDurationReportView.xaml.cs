/*
 * Shows the pack transfer duration report, exported by name, with MEF injecting the view model it
 * displays.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("PackTransferDurationReportView")]
    public partial class PackTransferDurationReportView : UserControl
    {
        public PackTransferDurationReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only import that MEF sets after the constructor finishes.
        /// </summary>
        [Import]
        public IPackTransferDurationReportViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
