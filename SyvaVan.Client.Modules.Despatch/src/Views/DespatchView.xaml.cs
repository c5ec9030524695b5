namespace SyvaVan.Client.Modules.Despatch.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using ViewModels;

    /// <summary>
    /// Interaction logic for DespatchView.xaml
    /// </summary>
    [Export("DespatchView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class DespatchView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the DespatchView class.
        /// </summary>
        public DespatchView()
        {
            // NonShared means MEF creates a fresh DespatchView on every request instead of reusing
            // one; each copy gets its own DataContext assignment.
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets the view model.
        /// </summary>
        [Import]
        public IDespatchViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
