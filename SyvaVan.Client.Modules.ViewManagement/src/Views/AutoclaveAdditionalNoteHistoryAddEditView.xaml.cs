/*
 * Code-behind for the screen that adds or edits an autoclave additional note history entry. MEF
 * exports it by name.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ViewManagement.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    [Export("AutoclaveAdditionalNoteHistoryAddEditView")]
    public partial class AutoclaveAdditionalNoteHistoryAddEditView : UserControl
    {
        public AutoclaveAdditionalNoteHistoryAddEditView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The imported view model becomes the DataContext, so every binding in the XAML reads from
        /// it.
        /// </summary>
        [Import]
        public IAutoclaveAdditionalNoteHistoryAddEditViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
