/*
 * Code-behind for the autoclave failure note add and edit screen. It is exported to MEF under its
 * own name.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ViewManagement.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    [Export("AutoclaveFailureNoteAddEditView")]
    public partial class AutoclaveFailureNoteAddEditView : UserControl
    {
        public AutoclaveFailureNoteAddEditView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// MEF sets the view model here once the constructor has built the XAML, and it becomes the
        /// DataContext.
        /// </summary>
        [Import]
        public IAutoclaveFailureNoteAddEditViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
