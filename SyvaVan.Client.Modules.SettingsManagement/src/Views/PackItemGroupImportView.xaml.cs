/*
 * Exposes the pack item group import screen as a WPF control. MEF exports it under a string
 * contract name and injects its view model as the binding context.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views {
    /// <summary>
    /// Interaction logic for PackItemGroupImportView.xaml
    /// </summary>
    [Export("PackItemGroupImportView")]
    public partial class PackItemGroupImportView : UserControl {
        public PackItemGroupImportView() {
            InitializeComponent();
        }

        /// <summary>
        /// The view model arrives through MEF after construction and becomes the DataContext. The
        /// property is write-only.
        /// </summary>
        [Import]
        public IPackItemGroupImportViewModel ViewModel { set { DataContext = value; } }
    }
}
