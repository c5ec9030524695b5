/*
 * A user control exported to MEF as "WasherFailureNoteAddEditView"; the view model that MEF
 * injects becomes its binding source.
 */
namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.ViewManagement.ViewModels;

    [Export("WasherFailureNoteAddEditView")]
    public partial class WasherFailureNoteAddEditView : UserControl
    {
        public WasherFailureNoteAddEditView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IWasherFailureNoteAddEditViewModel ViewModel
        {
            // MEF calls this during composition, and DataContext then links the markup to the view
            // model.
            set { this.DataContext = value; }
        }
    }
}
