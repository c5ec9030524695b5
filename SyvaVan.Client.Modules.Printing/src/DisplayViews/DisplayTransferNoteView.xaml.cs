/*
 * Transfer note display, exported under the name "DisplayTransferNoteView" for lookup by string.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayTransferNoteView")]
    public partial class DisplayTransferNoteView
    {
        public DisplayTransferNoteView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, making the injected view model the DataContext.
        /// </summary>
        [Import]
        public DisplayViewModels.IDisplayTransferNoteViewModel ViewModel { set { this.DataContext = value; } }
    }
}
