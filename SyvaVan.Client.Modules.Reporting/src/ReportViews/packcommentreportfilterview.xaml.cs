/*
 * Filter screen for the pack comment report, exported under a string contract and data-bound to
 * its imported filter view model after the constructor loads the XAML.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for PackCommentReportFilterView.xaml
    /// </summary>
    [Export("PackCommentReportFilterView")]
    public partial class PackCommentReportFilterView : UserControl
    {
        public PackCommentReportFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Interface-typed import, so any exported implementation can back this screen.
        /// </summary>
        [Import]
        public SyvaVan.Client.Modules.Reporting.ReportViewModels.IPackCommentReportFilterViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
