/*
 * A user control exported to MEF as "WasherCycleResetEditView", bound to the view model that MEF
 * injects.
 */
namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.ViewManagement.ViewModels;

    [Export("WasherCycleResetEditView")]
    public partial class WasherCycleResetEditView : UserControl
    {
        public WasherCycleResetEditView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IWasherCycleResetEditViewModel ViewModel
        {
            // MEF sets this during composition, and storing it as DataContext lets the XAML
            // bindings find their properties.
            set { this.DataContext = value; }
        }
    }
}
