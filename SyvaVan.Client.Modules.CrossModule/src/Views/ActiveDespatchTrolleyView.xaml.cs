/*
 * Exported under a string contract name; MEF injects the same view model interface the transport
 * view uses, and the setter makes it the data context.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    [Export("ActiveDespatchTrolleyView")]
    public partial class ActiveDespatchTrolleyView : UserControl
    {
	public ActiveDespatchTrolleyView() { InitializeComponent(); }

        [Import]
        public IActiveDespatchTrolleyViewModel ViewModel
        {
	    set { DataContext = value; }
        }
    }
}
