namespace SyvaVan.Client.Modules.Despatch.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using ViewModels;

    /// <summary>
    /// Interaction logic for DespatchTransferLocationView.xaml
    /// </summary>
    [Export("DespatchTransferLocationView")]
    public partial class DespatchTransferLocationView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the DespatchTransferLocationView class.
        /// </summary>
        public DespatchTransferLocationView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets the view model.
        /// </summary>
        [Import]
        public IDespatchTransferLocationViewModel ViewModel
        {
            // MEF needs only the set accessor here; unlike DespatchReceivePackView, nothing in
            // this view reads the view model back.
            set { this.DataContext = value; }
        }
    }
}
