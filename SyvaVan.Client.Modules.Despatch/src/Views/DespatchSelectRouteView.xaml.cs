namespace SyvaVan.Client.Modules.Despatch.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using ViewModels;

    /// <summary>
    /// Interaction logic for DespatchSelectRouteView.xaml
    /// </summary>
    [Export("DespatchSelectRouteView")]
    public partial class DespatchSelectRouteView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the DespatchSelectRouteView class.
        /// </summary>
        public DespatchSelectRouteView()
        {
            // Loads the XAML; MEF only injects the view model after this constructor returns, so
            // bindings resolve against it then.
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets the view model.
        /// </summary>
        [Import]
        public IDespatchSelectRouteViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
