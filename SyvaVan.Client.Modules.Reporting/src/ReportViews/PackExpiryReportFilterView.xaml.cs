/*
 * WPF control exported under a string contract; MEF injects its view model, which becomes the
 * DataContext for the bindings declared in its XAML.
 */
using System.ComponentModel.Composition;

using System.Windows;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    [Export("PackExpiryReportFilterView")]
    public partial class PackExpiryReportFilterView : UserControl
    {
        public PackExpiryReportFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this import after construction, so the DataContext is unset until composition
        /// completes; a plain Import needs exactly one matching export.
        /// </summary>
        [Import]
        public IPackExpiryReportFilterViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
