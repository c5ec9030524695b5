namespace SyvaVan.Client.Modules.Despatch.Views
{
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using SyvaVan.Common.TransferObjects.Despatch;
    using ViewModels;

    /// <summary>
    /// Interaction logic for DespatchTransportRouteView.xaml
    /// </summary>
    [Export("DespatchTransportRouteView")]
    public partial class DespatchTransportRouteView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the DespatchTransportRouteView class.
        /// </summary>
        public DespatchTransportRouteView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets the view model.
        /// </summary>
        [Import]
        public IDespatchTransportRouteViewModel ViewModel
        {
            // Set once by MEF during composition; assigning DataContext another object later would
            // detach the XAML bindings from this imported view model.
            set { this.DataContext = value; }
        }
    }
}
