/*
 * Exported to MEF under a string contract name; when composition sets the imported view model, it
 * becomes the view's DataContext for binding.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayStockIssueNoteView")]
    public partial class DisplayStockIssueNoteView
    {
        public DisplayStockIssueNoteView()
        {
            this.InitializeComponent();
        }

        [Import]
        public DisplayViewModels.IDisplayStockIssueNoteViewModel ViewModel { set { this.DataContext = value; } }
    }
}
