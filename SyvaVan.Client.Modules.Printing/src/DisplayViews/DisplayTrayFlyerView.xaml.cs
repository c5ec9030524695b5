/*
 * Tray flyer display, exported under the name "DisplayTrayFlyerView" for lookup by string.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayTrayFlyerView")]
    public partial class DisplayTrayFlyerView
    {
        public DisplayTrayFlyerView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, making the injected view model the DataContext.
        /// </summary>
        [Import]
        public DisplayViewModels.IDisplayTrayFlyerViewModel ViewModel { set { this.DataContext = value; } }
    }
}
