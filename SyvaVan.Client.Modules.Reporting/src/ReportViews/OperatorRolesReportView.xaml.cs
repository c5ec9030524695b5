/*
 * User control exported to MEF; its view model is injected by property import and set as the
 * DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("OperatorRolesReportView")]
    public partial class OperatorRolesReportView : UserControl
    {
        /// <summary>
        /// The control is built from the XAML first; MEF sets the view model only after this
        /// constructor returns.
        /// </summary>
        public OperatorRolesReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IOperatorRolesReportViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
