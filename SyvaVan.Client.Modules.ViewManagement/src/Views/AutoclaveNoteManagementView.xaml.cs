/*
 * Code-behind for the autoclave note management screen. It is exported under a string contract
 * name and holds no logic.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ViewManagement.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    [Export("AutoclaveNoteManagementView")]
    public partial class AutoclaveNoteManagementView : UserControl
    {
        public AutoclaveNoteManagementView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// MEF fills this after construction, so the bindings stay unresolved until the view model
        /// arrives.
        /// </summary>
        [Import]
        public IAutoclaveNoteManagementViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
