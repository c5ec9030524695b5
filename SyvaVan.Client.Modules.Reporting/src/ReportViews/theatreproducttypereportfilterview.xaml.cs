/*
 * Filter screen for the theatre product type report, exported to MEF by contract name and bound to
 * its imported filter view model; it also defines a handler for a check box Checked routed event.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using System.Windows;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for TheatreProductTypeReportFilterView.xaml
    /// </summary>
    [Export("TheatreProductTypeReportFilterView")]
    public partial class TheatreProductTypeReportFilterView : UserControl
    {
        public TheatreProductTypeReportFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting DataContext here gives the XAML bindings their source once composition
        /// completes.
        /// </summary>
        [Import]
        public SyvaVan.Client.Modules.Reporting.ReportViewModels.ITheatreProductTypeReportFilterViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {

        }
    }
}
