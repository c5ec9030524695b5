/*
 * Shows the legacy theatre report filter; MEF finds it by name and injects the view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("LegacyTheatreReportFilterView")]
    public partial class LegacyTheatreReportFilterView : UserControl
    {
        public LegacyTheatreReportFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF fills this import after construction, and the setter hands the value to DataContext.
        /// </summary>
        [Import]
        public ILegacyTheatreReportFilterViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
