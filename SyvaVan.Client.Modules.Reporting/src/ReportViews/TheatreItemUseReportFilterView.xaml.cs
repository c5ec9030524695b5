/*
 * Exported as "TheatreItemUseReportFilterView". MEF constructs the control, which loads its XAML,
 * and then injects the filter view model that the bindings use.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("TheatreItemUseReportFilterView")]
    public partial class TheatreItemUseReportFilterView : UserControl
    {
        public TheatreItemUseReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public ITheatreItemUseReportFilterViewModel ViewModel
        {
            // The imported filter model becomes DataContext, so the XAML bindings resolve against
            // it from then on.
            set { DataContext = value; }
        }
    }
}
