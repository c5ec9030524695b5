/*
 * Code-behind exported as "VehicleCheckHistoryDetailView". MEF imports the view model and stores
 * it as the DataContext, which feeds the XAML bindings.
 */
using System.Dynamic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Transport.ViewModels;

namespace SyvaVan.Client.Modules.Transport.Views
{
    /// <summary>
    /// Interaction logic for VehicleCheckHistoryDetailView.xaml
    /// </summary>
    [Export("VehicleCheckHistoryDetailView")]
    public partial class VehicleCheckHistoryDetailView
    {
        public VehicleCheckHistoryDetailView()
        {
            InitializeComponent();
        }

        [Import]
        public IVehicleCheckHistoryDetailViewModel ViewModel
        {
            // Reads the view model back by casting DataContext, so this only works while
            // DataContext still holds that interface type.
            get { return ((IVehicleCheckHistoryDetailViewModel)DataContext); }
            set { DataContext = value; }
        }
    }
}
