/*
 * Stock pick list display, exported under the name "DisplayStockPickListView" for lookup by
 * string.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayStockPickListView")]
    public partial class DisplayStockPickListView
    {
        public DisplayStockPickListView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, making the injected view model the DataContext.
        /// </summary>
        [Import]
        public DisplayViewModels.IDisplayStockPickListViewModel ViewModel { set { this.DataContext = value; } }
    }
}
