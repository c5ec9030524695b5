/*
 * Name tag display, exported under the name "DisplayNameTagView" for lookup by string.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayNameTagView")]
    public partial class DisplayNameTagView
    {
        public DisplayNameTagView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, making the injected view model the DataContext.
        /// </summary>
        [Import]
        public DisplayViewModels.IDisplayNameTagViewModel ViewModel { set { this.DataContext = value; } }
    }
}
