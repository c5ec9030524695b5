/*
 * Free format label display, exported under the name "DisplayFreeFormatLabelView" for lookup by
 * string.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayFreeFormatLabelView")]
    public partial class DisplayFreeFormatLabelView
    {
        public DisplayFreeFormatLabelView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, making the injected view model the DataContext.
        /// </summary>
        [Import]
        public DisplayViewModels.IDisplayFreeFormatLabelViewModel ViewModel { set { this.DataContext = value; } }
    }
}
