/*
 * Exported to MEF under a string contract name; when composition sets the imported view model, it
 * becomes the view's DataContext for binding.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayItemActionLabelView")]
    public partial class DisplayItemActionLabelView
    {
        public DisplayItemActionLabelView()
        {
            this.InitializeComponent();
        }

        [Import]
        public DisplayViewModels.IDisplayItemActionLabelViewModel ViewModel { set { this.DataContext = value; } }
    }
}
