/*
 * Supervisor override screen registered by contract name; its injected view model serves as the
 * DataContext for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.IAP.ViewModels;

namespace SyvaVan.Client.Modules.IAP.Views
{
    [Export("SupervisorOverrideView")]
    public partial class SupervisorOverrideView : UserControl
    {
        public SupervisorOverrideView()
        {
            InitializeComponent();
        }

        [Import]
        public ISupervisorOverrideViewModel ViewModel { set { DataContext = value; } }

    }
}
