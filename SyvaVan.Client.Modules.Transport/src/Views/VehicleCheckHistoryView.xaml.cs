/*
 * Code-behind exported as "VehicleCheckHistoryView". MEF imports the view model and stores it as
 * DataContext for the XAML bindings.
 */
using System.Dynamic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Transport.ViewModels;

namespace SyvaVan.Client.Modules.Transport.Views
{
    /// <summary>
    /// Interaction logic for VehicleCheckHistoryView.xaml
    /// </summary>
    [Export("VehicleCheckHistoryView")]
    public partial class VehicleCheckHistoryView
    {
        public VehicleCheckHistoryView()
        {
            InitializeComponent();
        }

        [Import]
        public IVehicleCheckHistoryViewModel ViewModel
        {
            // The getter casts DataContext, so it only works while DataContext still holds the
            // imported view model type.
            get { return ((IVehicleCheckHistoryViewModel)DataContext); }
            set { DataContext = value; }
        }
    }
}
