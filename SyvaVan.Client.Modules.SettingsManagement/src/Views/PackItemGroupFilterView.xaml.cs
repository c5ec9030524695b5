/*
 * Exposes the pack item group filter screen as a WPF control. MEF exports it under a string
 * contract name and injects its view model as the binding context.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views {
    /// <summary>
    /// Interaction logic for PackItemGroupFilterView.xaml
    /// </summary>
    [Export("PackItemGroupFilterView")]
    public partial class PackItemGroupFilterView : UserControl {
        public PackItemGroupFilterView() {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, replacing the DataContext so the filter view's XAML
        /// bindings target the imported view model.
        /// </summary>
        [Import]
        public IPackItemGroupFilterViewModel ViewModel { set { DataContext = value; } }
    }
}
