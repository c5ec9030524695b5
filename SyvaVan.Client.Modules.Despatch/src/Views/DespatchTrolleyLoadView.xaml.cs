namespace SyvaVan.Client.Modules.Despatch.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using ViewModels;

    /// <summary>
    /// Interaction logic for DespatchTrolleyLoadView.xaml
    /// </summary>
    [Export("DespatchTrolleyLoadView")]
    public partial class DespatchTrolleyLoadView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the DespatchTrolleyLoadView class.
        /// </summary>
        public DespatchTrolleyLoadView()
        {
            // Exported under the contract name "DespatchTrolleyLoadView"; renaming the class
            // leaves the export unchanged, but changing the string breaks lookups by name.
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets the view model.
        /// </summary>
        [Import]
        public IDespatchTrolleyLoadViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
