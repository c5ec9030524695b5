/*
 * User control exported under a string contract name; composition injects its view model, which
 * becomes the source for its bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("AutoclaveContentReportView")]
    public partial class AutoclaveContentReportView : UserControl
    {
        /// <summary>
        /// InitializeComponent only builds the tree defined in the XAML; the DataContext is
        /// assigned later, when the import is set.
        /// </summary>
        public AutoclaveContentReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IAutoclaveContentReportViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
