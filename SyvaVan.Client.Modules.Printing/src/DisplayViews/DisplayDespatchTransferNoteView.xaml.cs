/*
 * Despatch transfer note display, exported under the name "DisplayDespatchTransferNoteView" for
 * lookup by string.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayDespatchTransferNoteView")]
    public partial class DisplayDespatchTransferNoteView
    {
        public DisplayDespatchTransferNoteView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, making the injected view model the DataContext.
        /// </summary>
        [Import]
        public DisplayViewModels.IDisplayDespatchTransferNoteViewModel ViewModel { set { this.DataContext = value; } }
    }
}
