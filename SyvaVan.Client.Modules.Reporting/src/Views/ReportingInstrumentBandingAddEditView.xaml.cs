/*
 * Code-behind for the instrument banding add/edit control, exported under a named contract; after
 * construction MEF injects the view model through a write-only property whose only job is setting
 * the DataContext.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.Reporting.ViewModels;

namespace SyvaVan.Client.Modules.Reporting.Views
{
    [Export("ReportingInstrumentBandingAddEditView")]
    public partial class ReportingInstrumentBandingAddEditView : UserControl
    {
        public ReportingInstrumentBandingAddEditView()
        {
            InitializeComponent();
        }

        [Import]
        public IReportingInstrumentBandingAddEditViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
