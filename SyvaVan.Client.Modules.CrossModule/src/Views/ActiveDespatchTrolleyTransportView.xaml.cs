/*
 * User control exported to MEF under a string contract name; its data context is set to the view
 * model that MEF imports after construction.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    [Export("ActiveDespatchTrolleyTransportView")]
    public partial class ActiveDespatchTrolleyTransportView : UserControl
    {
	public ActiveDespatchTrolleyTransportView() { InitializeComponent(); }

        [Import]
        public IActiveDespatchTrolleyViewModel ViewModel
        {
	    set { DataContext = value; }
        }
    }
}
