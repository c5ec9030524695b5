/*
 * Priority label display, exported under the name "DisplayPriorityLabelView" for lookup by string.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayPriorityLabelView")]
    public partial class DisplayPriorityLabelView
    {
        public DisplayPriorityLabelView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, making the injected view model the DataContext.
        /// </summary>
        [Import]
        public DisplayViewModels.IDisplayPriorityLabelViewModel ViewModel { set { this.DataContext = value; } }
    }
}
