/*
 * Despatch statement display, exported under the name "DisplayDespatchStatementView" for lookup by
 * string.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayDespatchStatementView")]
    public partial class DisplayDespatchStatementView
    {
        public DisplayDespatchStatementView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, making the injected view model the DataContext.
        /// </summary>
        [Import]
        public DisplayViewModels.IDisplayDespatchStatementViewModel ViewModel { set { this.DataContext = value; } }
    }
}
