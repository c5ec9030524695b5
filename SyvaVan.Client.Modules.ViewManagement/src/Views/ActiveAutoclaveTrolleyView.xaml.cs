/*
 * A user control exported to MEF under the contract name "ActiveAutoclaveTrolleyView", whose
 * markup binds to an injected view model.
 */
namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.ViewManagement.ViewModels;

    [Export("ActiveAutoclaveTrolleyView")]
    public partial class ActiveAutoclaveTrolleyView : UserControl
    {
        public ActiveAutoclaveTrolleyView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IActiveAutoclaveTrolleyViewModel ViewModel
        {
            // MEF calls this setter during composition, and assigning the value to DataContext
            // lets the XAML bindings resolve against it.
            set { this.DataContext = value; }
        }
    }
}
