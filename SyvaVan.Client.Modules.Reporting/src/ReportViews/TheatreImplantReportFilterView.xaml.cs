/*
 * Filter panel for the theatre implant report: MEF creates it from its named export, the
 * constructor loads the XAML, and the imported view model becomes the binding source.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for TheatreImplantReportFilterView.xaml
    /// </summary>
    [Export("TheatreImplantReportFilterView")]
    public partial class TheatreImplantReportFilterView : UserControl
    {
        public TheatreImplantReportFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public ITheatreImplantReportFilterViewModel ViewModel
        {
            // Without this assignment, the XAML bindings have no source to read from.
            set { this.DataContext = value; }

        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {

        }



    }
}
