/*
 * Shows the pack processing detail report; MEF constructs the control, which loads its XAML, and
 * then injects the view model used for bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;


namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for PackProcessingDetailReportView.xaml
    /// </summary>
    [Export("PackProcessingDetailReportView")]
    public partial class PackProcessingDetailReportView : UserControl
    {
        public PackProcessingDetailReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackProcessingDetailReportViewModel ViewModel
        {
            // No getter is defined; the value lives only in DataContext.
            set{   this.DataContext = value;}
        }
    }
}
