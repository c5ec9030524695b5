/*
 * Exported WPF control whose view model is supplied by MEF property import and used as its binding
 * source.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("PermissionRolesReportView")]
    public partial class PermissionRolesReportView : UserControl
    {
        public PermissionRolesReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This is write-only; MEF calls it once composition has built the control through the
        /// constructor.
        /// </summary>
        [Import]
        public IPermissionRolesReportViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
