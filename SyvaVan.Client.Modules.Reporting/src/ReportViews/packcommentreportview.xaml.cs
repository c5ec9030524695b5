/*
 * Report screen for pack comments, resolved from MEF by contract name and bound to the imported
 * report view model through DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for PackCommentReportView.xaml
    /// </summary>
    [Export("PackCommentReportView")]
    public partial class PackCommentReportView : UserControl
    {
        public PackCommentReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DataContext inherits down the visual tree, so child controls bind to this view model
        /// too.
        /// </summary>
        [Import]
        public SyvaVan.Client.Modules.Reporting.ReportViewModels.IPackCommentReportViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
