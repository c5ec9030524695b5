/*
 * Report view tying the XAML to an injected view model, which MEF sets after the constructor
 * finishes.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for TheatreItemUseReportView.xaml
    /// </summary>
    [Export("TheatreItemUseReportView")]
    public partial class TheatreItemUseReportView : UserControl
    {
        public TheatreItemUseReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Requesters must use the contract name from Export, not only the type.
        /// </summary>
        [Import]
        public ITheatreItemUseReportViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
