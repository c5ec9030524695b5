/*
 * Code-behind for the autoclave note add and edit screen, exported to MEF by name with its view
 * model injected.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ViewManagement.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    [Export("AutoclaveNoteAddEditView")]
    public partial class AutoclaveNoteAddEditView : UserControl
    {
        public AutoclaveNoteAddEditView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Assigning the import to DataContext is the only link between this view and its logic.
        /// </summary>
        [Import]
        public IAutoclaveNoteAddEditViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
