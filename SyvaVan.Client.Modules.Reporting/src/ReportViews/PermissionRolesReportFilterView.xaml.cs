/*
 * MEF-exported WPF user control; the view model it imports serves as the DataContext for its XAML
 * bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("PermissionRolesReportFilterView")]
    public partial class PermissionRolesReportFilterView : UserControl
    {
        public PermissionRolesReportFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assigning a different view model swaps the DataContext, so bindings that rely on it
        /// re-evaluate against the new instance.
        /// </summary>
        [Import]
        public IPermissionRolesReportFilterViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
