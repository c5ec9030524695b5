/*
 * Barcode display, exported under the name "DisplayBarcodeView" for lookup by string.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayBarcodeView")]
    public partial class DisplayBarcodeView
    {
        public DisplayBarcodeView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, making the injected view model the DataContext.
        /// </summary>
        [Import]
        public DisplayViewModels.IDisplayBarcodeViewModel ViewModel { set { this.DataContext = value; } }
    }
}
