/*
 * Exported under "TheatrePatientReportFilterView", a name that differs from
 * "TheatrePatientReportView". MEF injects the filter view model after construction.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("TheatrePatientReportFilterView")]
    public partial class TheatrePatientReportFilterView : UserControl
    {
        public TheatrePatientReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public ITheatrePatientReportFilterViewModel ViewModel
        {
            // The import is write-only; DataContext keeps the filter model for the bindings.
            set { DataContext = value; }
        }
    }
}
