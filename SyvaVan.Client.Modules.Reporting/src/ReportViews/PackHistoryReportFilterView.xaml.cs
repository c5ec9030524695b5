/*
 * WPF user control exported to MEF under a string contract name; it shows pack history filters
 * bound to whatever view model MEF injects.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;

using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("PackHistoryReportFilterView")]
    public partial class PackHistoryReportFilterView : UserControl
    {
        public PackHistoryReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackHistoryReportFilterViewModel ViewModel
        {
            // MEF sets this import after the constructor has run, so bindings in the loaded XAML
            // pick up the view model once it arrives.
            set
            {
                // The property has no getter; the view model is reachable afterwards only through
                // DataContext.
                this.DataContext = value;
            }
        }
    }
}
