/*
 * A user control exported to MEF as "MachineContentsByCycleView"; the view model that MEF imports
 * becomes the source of its bindings.
 */
namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.ViewManagement.ViewModels;

    [Export("MachineContentsByCycleView")]
    public partial class MachineContentsByCycleView : UserControl
    {
        public MachineContentsByCycleView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IMachineContentsByCycleViewModel ViewModel
        {
            // Assigning DataContext is the only thing the setter does, and it is the link between
            // the markup and the view model.
            set { this.DataContext = value; }
        }
    }
}
