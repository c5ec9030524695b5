/*
 * Code-behind for the user control exported as "StorageCabinetSettingsEditView"; MEF injects an
 * IStorageCabinetSettingsEditViewModel, and the setter-only property assigns it to DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{

    /// <summary>
    /// Interaction logic for StorageCabinetSettingsEditView.xaml
    /// </summary>
    [Export("StorageCabinetSettingsEditView")]
    public partial class StorageCabinetSettingsEditView : UserControl
    {
        public StorageCabinetSettingsEditView()
        {
            // Builds the element tree from the XAML; this is the constructor's only work.
            InitializeComponent();
        }

        /// <summary>
        /// Set the ViewModel
        /// </summary>
        [Import]
        public IStorageCabinetSettingsEditViewModel ViewModel { set { this.DataContext = value; } }
    }
}
