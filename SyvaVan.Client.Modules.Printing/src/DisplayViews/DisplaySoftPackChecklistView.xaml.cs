/*
 * Soft pack checklist display, exported under the name "DisplaySoftPackChecklistView" for lookup
 * by string.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplaySoftPackChecklistView")]
    public partial class DisplaySoftPackChecklistView
    {
        public DisplaySoftPackChecklistView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, making the injected view model the DataContext.
        /// </summary>
        [Import]
        public DisplayViewModels.IDisplaySoftPackChecklistViewModel ViewModel { set { this.DataContext = value; } }
    }
}
