/*
 * Location document display, exported under the name "DisplayLocationDocumentView" for lookup by
 * string.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayLocationDocumentView")]
    public partial class DisplayLocationDocumentView
    {
        public DisplayLocationDocumentView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, making the injected view model the DataContext.
        /// </summary>
        [Import]
        public DisplayViewModels.IDisplayLocationDocumentViewModel ViewModel { set { this.DataContext = value; } }
    }
}
