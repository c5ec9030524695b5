/*
 * MEF-exported user control; its imported view model becomes the DataContext for its XAML
 * bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("IAPTyphoonPackingReportFilterView")]
    public partial class IAPTyphoonPackingReportFilterView : UserControl
    {
        public IAPTyphoonPackingReportFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF needs exactly one export of this interface; if there are none, or several,
        /// composition of this view fails.
        /// </summary>
        [Import]
        public IIAPTyphoonPackingReportFilterViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
