/*
 * Stock tag display, exported under the name "DisplayStockTagView" for lookup by string.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayStockTagView")]
    public partial class DisplayStockTagView
    {
        public DisplayStockTagView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, making the injected view model the DataContext.
        /// </summary>
        [Import]
        public DisplayViewModels.IDisplayStockTagViewModel ViewModel { set { this.DataContext = value; } }
    }
}
