/*
 * Code-behind for the storage cabinet note add and edit screen, exported to MEF under a string
 * contract name.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ViewManagement.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    [Export("StorageCabinetNoteAddEditView")]
    public partial class StorageCabinetNoteAddEditView : UserControl
    {
        public StorageCabinetNoteAddEditView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// MEF injects the view model here after construction, and it becomes the DataContext for
        /// the XAML bindings.
        /// </summary>
        [Import]
        public IStorageCabinetNoteAddEditViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
