/*
 * Pack image display, exported under the name "DisplayPackImageView" for lookup by string.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayPackImageView")]
    public partial class DisplayPackImageView
    {
        public DisplayPackImageView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, making the injected view model the DataContext.
        /// </summary>
        [Import]
        public DisplayViewModels.IDisplayPackImageViewModel ViewModel { set { this.DataContext = value; } }
    }
}
