/*
 * Code-behind for the main reporting control, exported by contract name; MEF sets the imported
 * view model as its DataContext after InitializeComponent has built the markup.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ViewModels;

namespace SyvaVan.Client.Modules.Reporting.Views
{
    [Export("ReportingMainView")]
    public partial class ReportingMainView : UserControl
    {
        public ReportingMainView()
        {
            InitializeComponent();
        }

        [Import]
        public IReportingMainViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
