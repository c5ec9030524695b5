/*
 * Code-behind for the active vehicles screen, exported under its name so regions or navigation can
 * resolve it as a string contract.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ViewManagement.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    [Export("ActiveVehiclesView")]
    public partial class ActiveVehiclesView : UserControl
    {
        public ActiveVehiclesView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// MEF injects the view model here, and it becomes the DataContext for the XAML bindings.
        /// </summary>
        [Import]
        public IActiveVehiclesViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
