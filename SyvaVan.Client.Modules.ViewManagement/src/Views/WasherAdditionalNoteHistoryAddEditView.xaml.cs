/*
 * A user control exported to MEF as "WasherAdditionalNoteHistoryAddEditView"; its markup binds to
 * the view model that MEF injects.
 */
namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.ViewManagement.ViewModels;

    [Export("WasherAdditionalNoteHistoryAddEditView")]
    public partial class WasherAdditionalNoteHistoryAddEditView : UserControl
    {
        public WasherAdditionalNoteHistoryAddEditView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IWasherAdditionalNoteHistoryAddEditViewModel ViewModel
        {
            // MEF calls this setter during composition, and DataContext then carries the view
            // model to the XAML bindings.
            set { this.DataContext = value; }
        }
    }
}
