/*
 * Exported as "TheatrePatientUseReportView", which matches Views.TheatrePatientUseReportView. MEF
 * injects the view model once InitializeComponent has run.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("TheatrePatientUseReportView")]
    public partial class TheatrePatientUseReportView : UserControl
    {
        public TheatrePatientUseReportView()
        {
            InitializeComponent();
        }

        [Import]
        public ITheatrePatientUseReportViewModel ViewModel
        {
            // Writing DataContext here points the loaded XAML's bindings at the imported view
            // model.
            set { DataContext = value; }
        }
    }
}
