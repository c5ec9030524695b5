/*
 * Tray tag display, exported under the name "DisplayTrayTagView" for lookup by string.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayTrayTagView")]
    public partial class DisplayTrayTagView
    {
        public DisplayTrayTagView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, making the injected view model the DataContext.
        /// </summary>
        [Import]
        public DisplayViewModels.IDisplayTrayTagViewModel ViewModel { set { this.DataContext = value; } }
    }
}
