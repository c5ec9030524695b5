/*
 * Exposes the pack item group add/edit screen as a WPF control. MEF exports it under a string
 * contract name and injects its view model as the binding context.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views {
    /// <summary>
    /// Interaction logic for PackItemGroupAddEditView.xaml
    /// </summary>
    [Export("PackItemGroupAddEditView")]
    public partial class PackItemGroupAddEditView : UserControl {
        public PackItemGroupAddEditView() {
            InitializeComponent();
        }

        /// <summary>
        /// MEF fills this import after the constructor runs, so XAML bindings resolve only once
        /// composition completes. The property has no getter.
        /// </summary>
        [Import]
        public IPackItemGroupAddEditViewModel ViewModel { set { DataContext = value; } }
    }
}
