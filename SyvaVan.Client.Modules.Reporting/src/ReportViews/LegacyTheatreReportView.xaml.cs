/*
 * Shows the legacy theatre report, exported by contract name, with MEF setting its view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("LegacyTheatreReportView")]
    public partial class LegacyTheatreReportView : UserControl
    {
        public LegacyTheatreReportView()
        {
            InitializeComponent();
        }

        [Import]
        public ILegacyTheatreReportViewModel ViewModel
        {
            // The view model becomes DataContext, which is the source for the XAML bindings.
            set { DataContext = value; }
        }
    }
}
