/*
 * Checklist display, exported under the name "DisplayChecklistView" for lookup by string.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayChecklistView")]
    public partial class DisplayChecklistView
    {
        public DisplayChecklistView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, making the injected view model the DataContext.
        /// </summary>
        [Import]
        public DisplayViewModels.IDisplayChecklistViewModel ViewModel { set { this.DataContext = value; } }
    }
}
