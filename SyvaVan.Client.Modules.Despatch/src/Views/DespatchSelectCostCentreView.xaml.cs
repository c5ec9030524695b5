namespace SyvaVan.Client.Modules.Despatch.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using ViewModels;

    /// <summary>
    /// Interaction logic for DespatchSelectCostCentreView.xaml
    /// </summary>
    [Export("DespatchSelectCostCentreView")]
    public partial class DespatchSelectCostCentreView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the DespatchSelectCostCentreView class.
        /// </summary>
        public DespatchSelectCostCentreView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets the view model.
        /// </summary>
        [Import]
        public IDespatchSelectCostCentreViewModel ViewModel
        {
            // Assigned by MEF after construction; because the property has no getter, code holding
            // the view cannot retrieve its view model through it.
            set { this.DataContext = value; }
        }
    }
}
