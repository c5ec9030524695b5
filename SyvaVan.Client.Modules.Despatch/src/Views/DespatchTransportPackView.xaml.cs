namespace SyvaVan.Client.Modules.Despatch.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using ViewModels;

    /// <summary>
    /// Interaction logic for DespatchTransportPackView.xaml
    /// </summary>
    [Export("DespatchTransportPackView")]
    public partial class DespatchTransportPackView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the DespatchTransportPackView class.
        /// </summary>
        public DespatchTransportPackView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets the view model.
        /// </summary>
        [Import]
        public IDespatchTransportPackViewModel ViewModel
        {
            // The view model is stored solely as DataContext, with no field, so it lives as long
            // as the view keeps that DataContext.
            set { this.DataContext = value; }
        }
    }
}
