/*
 * Exported to MEF under a string contract name; when composition sets the imported view model,
 * that view model becomes the view's DataContext for data binding.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayDespatchTrolleyNoteView")]
    public partial class DisplayDespatchTrolleyNoteView
    {
        public DisplayDespatchTrolleyNoteView()
        {
            this.InitializeComponent();
        }

        [Import]
        public DisplayViewModels.IDisplayDespatchTrolleyNoteViewModel ViewModel { set { this.DataContext = value; } }
    }
}
