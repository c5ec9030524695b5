/*
 * Code-behind for the despatch additional charge report view, exported to MEF by contract name,
 * with an injected view model as its binding source.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("DespatchAdditionalChargeReportView")]
    public partial class DespatchAdditionalChargeReportView : UserControl
    {
        public DespatchAdditionalChargeReportView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF fills this write-only property during composition, after the constructor has loaded
        /// the XAML.
        /// </summary>
        [Import]
        public IDespatchAdditionalChargeReportViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
