/*
 * Exported under "TheatreProductTypeReportView", the same value as
 * Views.TheatreProductTypeReportView. The constructor loads the XAML, and MEF supplies the view
 * model afterwards.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("TheatreProductTypeReportView")]
    public partial class TheatreProductTypeReportView : UserControl
    {
        public TheatreProductTypeReportView()
        {
            InitializeComponent();
        }

        [Import]
        public ITheatreProductTypeReportViewModel ViewModel
        {
            // The imported view model is stored only as DataContext, which is the source for every
            // binding in this control.
            set { DataContext = value; }
        }
    }
}
