/*
 * Exported as "TheatreUseReportFilterView". After the constructor parses the XAML, MEF imports the
 * filter view model that the bindings read.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("TheatreUseReportFilterView")]
    public partial class TheatreUseReportFilterView : UserControl
    {
        public TheatreUseReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public ITheatreUseReportFilterViewModel ViewModel
        {
            // This setter is write-only and exists so that MEF can place the filter model into
            // DataContext.
            set { DataContext = value; }
        }
    }
}
