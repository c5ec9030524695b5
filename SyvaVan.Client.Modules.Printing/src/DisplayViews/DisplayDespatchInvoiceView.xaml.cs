/*
 * Despatch invoice display, exported under the name "DisplayDespatchInvoiceView" for lookup by
 * string.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayDespatchInvoiceView")]
    public partial class DisplayDespatchInvoiceView
    {
        public DisplayDespatchInvoiceView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, making the injected view model the DataContext.
        /// </summary>
        [Import]
        public DisplayViewModels.IDisplayDespatchInvoiceViewModel ViewModel { set { this.DataContext = value; } }
    }
}
