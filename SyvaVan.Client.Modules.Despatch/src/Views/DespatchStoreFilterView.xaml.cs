namespace SyvaVan.Client.Modules.Despatch.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using ViewModels;

    /// <summary>
    /// Interaction logic for DespatchStoreFilterView.xaml
    /// </summary>
    [Export("DespatchStoreFilterView")]
    public partial class DespatchStoreFilterView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the DespatchStoreFilterView class.
        /// </summary>
        public DespatchStoreFilterView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets the view model.
        /// </summary>
        [Import]
        public IDespatchStoreFilterViewModel ViewModel
        {
            // If composition cannot satisfy this required import, MEF rejects the part, so the
            // view is not created without a view model.
            set { this.DataContext = value; }
        }
    }
}
