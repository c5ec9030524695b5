/*
 * Hosts the barcode book report layout as a user control that MEF exports by name and wires to its
 * imported view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Reporting.ReportViewModels;


namespace SyvaVan.Client.Modules.Reporting.ReportViews
{
    /// <summary>
    /// Interaction logic for BarcodeBookReportView.xaml
    /// </summary>
    [Export("BarcodeBookReportView")]
    public partial class BarcodeBookReportView : UserControl
    {
        public BarcodeBookReportView()
        {
            InitializeComponent();
        }

        [Import]
        public IBarcodeBookReportViewModel ViewModel
        {
            // XAML bindings resolve against this view model once MEF sets it.
            set { this.DataContext = value; }

        }

    }
}
