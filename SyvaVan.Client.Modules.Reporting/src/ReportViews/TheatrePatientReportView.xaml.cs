/*
 * Exported as "TheatrePatientReportView", the same string as Views.TheatrePatientReportView. The
 * XAML loads first, and the view model is injected afterwards.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("TheatrePatientReportView")]
    public partial class TheatrePatientReportView : UserControl
    {
        public TheatrePatientReportView()
        {
            InitializeComponent();
        }

        [Import]
        public ITheatrePatientReportViewModel ViewModel
        {
            // Setting DataContext here makes every binding in the XAML read from the imported view
            // model.
            set { DataContext = value; }
        }
    }
}
