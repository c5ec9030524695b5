/*
 * WPF user control exported to MEF; the view model it imports becomes the DataContext that its
 * XAML bindings read from.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("AutoclaveContentReportFilterView")]
    public partial class AutoclaveContentReportFilterView : UserControl
    {
        public AutoclaveContentReportFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this import after the constructor has run, so the DataContext stays unset until
        /// composition completes.
        /// </summary>
        [Import]
        public IAutoclaveContentReportFilterViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
