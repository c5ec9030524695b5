namespace SyvaVan.Client.Modules.Despatch.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using ViewModels;

    /// <summary>
    /// Interaction logic for DespatchPrintSettingsEditView.xaml
    /// </summary>
    [Export("DespatchPrintSettingsEditView")]
    public partial class DespatchPrintSettingsEditView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the DespatchPrintSettingsEditView class.
        /// </summary>
        public DespatchPrintSettingsEditView()
        {
            // No PartCreationPolicy is given, so MEF's default Any applies; unlike DespatchView,
            // this part may be shared between requests depending on the importer.
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets the view model.
        /// </summary>
        [Import]
        public IDespatchPrintSettingsEditViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
