/*
 * User control exported to MEF by name whose imported view model is set as its data context.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    [Export("ModulePacksInAreaView")]
    public partial class ModulePacksInAreaView : UserControl
    {
	public ModulePacksInAreaView() { InitializeComponent(); }

        [Import]
        public IModulePacksInAreaViewModel ViewModel
        {
	    set { DataContext = value; }
        }
    }
}
