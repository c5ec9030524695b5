/*
 * Exported to MEF under a string contract name; when composition sets the imported view model, it
 * becomes the view's DataContext for binding.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayBookingPickListView")]
    public partial class DisplayBookingPickListView
    {
        public DisplayBookingPickListView()
        {
            this.InitializeComponent();
        }

        [Import]
        public DisplayViewModels.IDisplayBookingPickListViewModel ViewModel { set { this.DataContext = value; } }
    }
}
