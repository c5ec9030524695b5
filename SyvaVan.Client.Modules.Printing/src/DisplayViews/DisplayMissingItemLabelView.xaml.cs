/*
 * Missing item label display, exported under the name "DisplayMissingItemLabelView" for lookup by
 * string.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayMissingItemLabelView")]
    public partial class DisplayMissingItemLabelView
    {
        public DisplayMissingItemLabelView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, making the injected view model the DataContext.
        /// </summary>
        [Import]
        public DisplayViewModels.IDisplayMissingItemLabelViewModel ViewModel { set { this.DataContext = value; } }
    }
}
