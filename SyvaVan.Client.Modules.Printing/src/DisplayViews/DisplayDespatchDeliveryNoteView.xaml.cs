/*
 * Despatch delivery note display, exported under the name "DisplayDespatchDeliveryNoteView" for
 * lookup by string.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayDespatchDeliveryNoteView")]
    public partial class DisplayDespatchDeliveryNoteView
    {
        public DisplayDespatchDeliveryNoteView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, making the injected view model the DataContext.
        /// </summary>
        [Import]
        public DisplayViewModels.IDisplayDespatchDeliveryNoteViewModel ViewModel { set { this.DataContext = value; } }
    }
}
