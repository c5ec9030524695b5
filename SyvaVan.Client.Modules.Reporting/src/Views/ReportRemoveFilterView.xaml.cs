/*
 * Exports the remove-filter control under a string contract name, so importers must ask for that
 * exact name; the imported view model becomes its DataContext for binding.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ViewModels;

namespace SyvaVan.Client.Modules.Reporting.Views
{
    [Export("ReportRemoveFilterView")]
    public partial class ReportRemoveFilterView : UserControl
    {
        public ReportRemoveFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IReportRemoveFilterViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
