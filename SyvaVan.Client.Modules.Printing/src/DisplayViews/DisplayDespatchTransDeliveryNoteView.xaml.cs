/*
 * Despatch trans delivery note display, exported under the name
 * "DisplayDespatchTransDeliveryNoteView" for lookup by string.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayDespatchTransDeliveryNoteView")]
    public partial class DisplayDespatchTransDeliveryNoteView
    {
        public DisplayDespatchTransDeliveryNoteView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, making the injected view model the DataContext.
        /// </summary>
        [Import]
        public DisplayViewModels.IDisplayDespatchTransDeliveryNoteViewModel ViewModel { set { this.DataContext = value; } }
    }
}
