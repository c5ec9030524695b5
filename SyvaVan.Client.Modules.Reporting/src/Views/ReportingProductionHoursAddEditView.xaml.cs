/*
 * Code-behind for the production hours add/edit control, exported under a string contract; its
 * only logic is making the MEF-imported view model the binding source through DataContext.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.Reporting.ViewModels;

namespace SyvaVan.Client.Modules.Reporting.Views
{
    [Export("ReportingProductionHoursAddEditView")]
    public partial class ReportingProductionHoursAddEditView : UserControl
    {
        public ReportingProductionHoursAddEditView()
        {
            InitializeComponent();
        }

        [Import]
        public IReportingProductionHoursAddEditViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
