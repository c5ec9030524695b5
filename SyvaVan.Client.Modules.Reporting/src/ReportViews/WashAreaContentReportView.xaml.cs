/*
 * Wash area content report view. MEF exports it by name and injects the view model it binds to.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("WashAreaContentReportView")]
    public partial class WashAreaContentReportView : UserControl
    {
        public WashAreaContentReportView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Set once by MEF composition after the constructor has loaded the XAML.
        /// </summary>
        [Import]
        public IWashAreaContentReportViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
