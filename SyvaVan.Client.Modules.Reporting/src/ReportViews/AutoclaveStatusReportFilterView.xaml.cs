/*
 * MEF-exported WPF control; its imported view model is assigned as the DataContext so that the
 * XAML markup binds to it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("AutoclaveStatusReportFilterView")]
    public partial class AutoclaveStatusReportFilterView : UserControl
    {
        public AutoclaveStatusReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IAutoclaveStatusReportFilterViewModel ViewModel
        {
            // There is no getter, so the view model can be read back only through DataContext.
            set
            {
                this.DataContext = value;
            }
        }
    }
}
