/*
 * Displays the theatre implant report, exported to MEF by name and bound to the view model
 * injected through a write-only property.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;


namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for TheatreImplantReportView.xaml
    /// </summary>
    [Export("TheatreImplantReportView")]
    public partial class TheatreImplantReportView : UserControl
    {
        public TheatreImplantReportView()
        {
            // Parses the XAML before MEF applies the import.
            InitializeComponent();
        }

        [Import]
        public ITheatreImplantReportViewModel ViewModel
        {
            set{   this.DataContext = value;}

        }

    }
}
