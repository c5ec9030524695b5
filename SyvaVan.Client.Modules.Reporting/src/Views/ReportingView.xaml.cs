/*
 * Code-behind for the reporting control; the NonShared policy makes MEF build a separate view for
 * each request, and each one is bound to the imported view model through DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ViewModels;

namespace SyvaVan.Client.Modules.Reporting.Views
{
    [Export("ReportingView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ReportingView : UserControl
    {
        public ReportingView()
        {
            InitializeComponent();
        }

        [Import]
        public IReportingViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
