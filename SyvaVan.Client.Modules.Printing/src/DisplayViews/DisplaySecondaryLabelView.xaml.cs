/*
 * Secondary label display, exported under the name "DisplaySecondaryLabelView" for lookup by
 * string.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplaySecondaryLabelView")]
    public partial class DisplaySecondaryLabelView
    {
        public DisplaySecondaryLabelView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, making the injected view model the DataContext.
        /// </summary>
        [Import]
        public DisplayViewModels.IDisplaySecondaryLabelViewModel ViewModel { set { this.DataContext = value; } }
    }
}
