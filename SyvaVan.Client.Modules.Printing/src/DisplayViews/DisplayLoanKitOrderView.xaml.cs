/*
 * Exported to MEF under a string contract name; when composition sets the imported view model, it
 * becomes the view's DataContext for binding.
 */
namespace SyvaVan.Client.Modules.Printing.DisplayViews
{
    using System.ComponentModel.Composition;

    [Export("DisplayLoanKitOrderView")]
    public partial class DisplayLoanKitOrderView
    {
        public DisplayLoanKitOrderView()
        {
            this.InitializeComponent();
        }

        [Import]
        public DisplayViewModels.IDisplayLoanKitOrderViewModel ViewModel { set { this.DataContext = value; } }
    }
}
