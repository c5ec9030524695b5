/*
 * Code-behind for the user control exported as "RouteAddEditView", whose bindings resolve against
 * the IRouteAddEditViewModel that MEF assigns to DataContext through the ViewModel import.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    /// <summary>
    /// Interaction logic for RouteAddEditView.xaml
    /// </summary>
    [Export("RouteAddEditView")]
    public partial class RouteAddEditView : UserControl
    {
        public RouteAddEditView()
        {
            // Loads the XAML-declared elements before any view model is attached.
            InitializeComponent();
        }

        /// <summary>
        /// Set the ViewModel
        /// </summary>
        [Import]
        public IRouteAddEditViewModel ViewModel { set { this.DataContext = value; } }
    }
}
