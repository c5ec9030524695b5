/*
 * Code-behind exported under the contract name "VehicleCheckHistoryFilterView". The imported view
 * model becomes its DataContext through a property that can only be set, so the view never reads
 * the view model back.
 */
using System.Dynamic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Transport.ViewModels;

namespace SyvaVan.Client.Modules.Transport.Views
{
    /// <summary>
    /// Interaction logic for VehicleCheckHistoryFilterView.xaml
    /// </summary>
    [Export("VehicleCheckHistoryFilterView")]
    public partial class VehicleCheckHistoryFilterView
    {
        public VehicleCheckHistoryFilterView()
        {
            InitializeComponent();
        }

        [Import]
        public IVehicleCheckHistoryFilterViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
