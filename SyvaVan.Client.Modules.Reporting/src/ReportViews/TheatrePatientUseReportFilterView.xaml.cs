/*
 * Exported under "TheatrePatientUseReportFilterView". Construction loads the XAML, and composition
 * then provides the filter view model as the binding source.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("TheatrePatientUseReportFilterView")]
    public partial class TheatrePatientUseReportFilterView : UserControl
    {
        public TheatrePatientUseReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public ITheatrePatientUseReportFilterViewModel ViewModel
        {
            // There is no getter. The filter model passes straight into DataContext, which WPF
            // propagates to child controls that do not set their own.
            set { DataContext = value; }
        }
    }
}
