/*
 * Main label display, exported under the name "DisplayMainLabelView" for lookup by string.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayMainLabelView")]
    public partial class DisplayMainLabelView
    {
        public DisplayMainLabelView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, making the injected view model the DataContext.
        /// </summary>
        [Import]
        public DisplayViewModels.IDisplayMainLabelViewModel ViewModel { set { this.DataContext = value; } }
    }
}
