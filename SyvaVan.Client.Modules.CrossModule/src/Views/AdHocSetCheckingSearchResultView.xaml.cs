/*
 * User control exported to MEF by contract name; its code-behind only assigns the imported view
 * model to DataContext, which the XAML bindings then read.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    [Export("AdHocSetCheckingSearchResultView")]
    public partial class AdHocSetCheckingSearchResultView : UserControl
    {
	public AdHocSetCheckingSearchResultView() { InitializeComponent(); }

        [Import]
        public IAdHocSetCheckingSearchResultViewModel ViewModel
        {
	    set { DataContext = value; }
        }
    }
}
