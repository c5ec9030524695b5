/*
 * Exported to MEF under a string contract name; the imported view model becomes the data context,
 * so the XAML bindings resolve against it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    [Export("AdHocSetCheckView")]
    public partial class AdHocSetCheckView : UserControl
    {
	public AdHocSetCheckView() { InitializeComponent(); }

        [Import]
        public IAdHocSetCheckViewModel ViewModel
        {
	    set { DataContext = value; }
        }
    }
}
