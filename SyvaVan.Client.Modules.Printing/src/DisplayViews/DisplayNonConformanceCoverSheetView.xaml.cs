/*
 * Exported to MEF under a string contract name; when composition sets the imported view model,
 * that view model becomes the view's DataContext for its data bindings.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayNonConformanceCoverSheetView")]
    public partial class DisplayNonConformanceCoverSheetView
    {
        public DisplayNonConformanceCoverSheetView()
        {
            this.InitializeComponent();
        }

        [Import]
        public DisplayViewModels.IDisplayNonConformanceCoverSheetViewModel ViewModel { set { this.DataContext = value; } }
    }
}
