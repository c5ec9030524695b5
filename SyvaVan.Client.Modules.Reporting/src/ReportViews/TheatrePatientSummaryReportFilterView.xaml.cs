/*
 * Filter view whose code builds the XAML and binds it to a filter view model supplied by MEF
 * property injection.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for TheatrePatientSummaryReportFilterView.xaml
    /// </summary>
    [Export("TheatrePatientSummaryReportFilterView")]
    public partial class TheatrePatientSummaryReportFilterView : UserControl
    {
        public TheatrePatientSummaryReportFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Bindings created by InitializeComponent re-evaluate when DataContext changes, so setting
        /// it after construction still fills the form.
        /// </summary>
        [Import]
        public ITheatrePatientSummaryReportFilterViewModel ViewModel
        {
            set { DataContext = value; }
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {

        }
    }
}
