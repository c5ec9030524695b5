namespace SyvaVan.Client.Modules.Despatch.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using ViewModels;

    /// <summary>
    /// Interaction logic for DespatchSelectVehicleView.xaml
    /// </summary>
    [Export("DespatchSelectVehicleView")]
    public partial class DespatchSelectVehicleView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the DespatchSelectVehicleView class.
        /// </summary>
        public DespatchSelectVehicleView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets the view model.
        /// </summary>
        [Import]
        public IDespatchSelectVehicleViewModel ViewModel
        {
            // Exported as "DespatchSelectVehicleView" by name only; a type-based import of
            // DespatchSelectVehicleView would not find this part.
            set { this.DataContext = value; }
        }
    }
}
