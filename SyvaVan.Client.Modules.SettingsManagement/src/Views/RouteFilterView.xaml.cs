/*
 * Code-behind for the user control exported as "RouteFilterView"; MEF injects an
 * IRouteFilterViewModel, and the import setter puts it in DataContext for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    /// <summary>
    /// Interaction logic for RouteFilterView.xaml
    /// </summary>
    [Export("RouteFilterView")]
    public partial class RouteFilterView : UserControl
    {
        public RouteFilterView()
        {
            // Builds the element tree described in the XAML; nothing else runs here.
            InitializeComponent();
        }

        /// <summary>
        /// Set the ViewModel
        /// </summary>
        [Import]
        public IRouteFilterViewModel ViewModel { set { this.DataContext = value; } }
    }
}
