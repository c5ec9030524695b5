/*
 * Code-behind for the user control exported as "RouteManagementView"; MEF injects an
 * IRouteManagementViewModel as DataContext. Unlike the add-edit and filter views, this view can
 * read its view model back.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    /// <summary>
    /// Interaction logic for RouteManagementView.xaml
    /// </summary>
    [Export("RouteManagementView")]
    public partial class RouteManagementView : UserControl
    {
        public RouteManagementView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set the ViewModel
        /// </summary>
        [Import]
        public IRouteManagementViewModel ViewModel
        {
            // Casts DataContext back to the interface; this depends on DataContext not being
            // replaced with another type after the import.
            get { return (IRouteManagementViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }
    }
}
