/*
 * Exported under "TheatreUseReportView", which matches Views.TheatreUseReportView. MEF creates the
 * control and then injects its view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("TheatreUseReportView")]
    public partial class TheatreUseReportView : UserControl
    {
        public TheatreUseReportView()
        {
            InitializeComponent();
        }

        [Import]
        public ITheatreUseReportViewModel ViewModel
        {
            // Assigning DataContext makes the XAML bindings resolve against the imported view
            // model.
            set { DataContext = value; }
        }
    }
}
