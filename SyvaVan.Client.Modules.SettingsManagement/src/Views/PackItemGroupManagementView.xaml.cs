/*
 * Exposes the pack item group management screen as a WPF control exported to MEF by name. Its
 * imported view model is stored in the DataContext and can be read back through the same property.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;
using SyvaVan.Common;

namespace SyvaVan.Client.Modules.SettingsManagement.Views {
    /// <summary>
    /// Interaction logic for PackItemGroupManagementView.xaml
    /// </summary>
    [Export("PackItemGroupManagementView")]
    public partial class PackItemGroupManagementView : UserControl {
        public PackItemGroupManagementView() {
            InitializeComponent();
        }

        /// <summary>
        /// The getter casts DataContext directly, so it returns null before the import is
        /// satisfied. It throws InvalidCastException if DataContext was replaced by an object that
        /// doesn't implement the interface.
        /// </summary>
        [Import]
        public IPackItemGroupManagementViewModel ViewModel { get { return (IPackItemGroupManagementViewModel)DataContext; } set { DataContext = value; } }
    }
}
