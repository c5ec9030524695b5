/*
 * WPF control exported by string contract; MEF hands it a view model, which the control uses as
 * its binding source.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("IAPTyphoonPackingReportView")]
    public partial class IAPTyphoonPackingReportView : UserControl
    {
        public IAPTyphoonPackingReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The setter runs during composition, after construction, and does nothing except pass the
        /// view model to DataContext.
        /// </summary>
        [Import]
        public IIAPTyphoonPackingReportViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
