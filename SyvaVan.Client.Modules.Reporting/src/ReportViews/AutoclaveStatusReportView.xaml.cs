/*
 * WPF control exported by contract name; its view model arrives through an MEF property import and
 * feeds data binding.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("AutoclaveStatusReportView")]
    public partial class AutoclaveStatusReportView : UserControl
    {
        public AutoclaveStatusReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting a new view model replaces the DataContext, so bindings that rely on the
        /// inherited DataContext re-evaluate against the new instance.
        /// </summary>
        [Import]
        public IAutoclaveStatusReportViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
