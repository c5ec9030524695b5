/*
 * Exported WPF control whose MEF-imported view model becomes the DataContext its markup binds
 * against.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("OperatorRolesReportFilterView")]
    public partial class OperatorRolesReportFilterView : UserControl
    {
        public OperatorRolesReportFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Anything that resolves this view must ask for the exact contract string given in the
        /// Export attribute.
        /// </summary>
        [Import]
        public IOperatorRolesReportFilterViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
