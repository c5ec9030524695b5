/*
 * Code-behind for the storage cabinet note management screen. It is exported by name and holds no
 * logic of its own.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ViewManagement.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    [Export("StorageCabinetNoteManagementView")]
    public partial class StorageCabinetNoteManagementView : UserControl
    {
        public StorageCabinetNoteManagementView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The imported view model is stored only as DataContext, and this view has no getter to
        /// read it back.
        /// </summary>
        [Import]
        public IStorageCabinetNoteManagementViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
