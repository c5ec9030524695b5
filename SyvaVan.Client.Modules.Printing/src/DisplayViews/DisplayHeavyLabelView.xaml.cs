/*
 * Heavy label display, exported under the name "DisplayHeavyLabelView" for lookup by string.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayHeavyLabelView")]
    public partial class DisplayHeavyLabelView
    {
        public DisplayHeavyLabelView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, making the injected view model the DataContext.
        /// </summary>
        [Import]
        public DisplayViewModels.IDisplayHeavyLabelViewModel ViewModel { set { this.DataContext = value; } }
    }
}
