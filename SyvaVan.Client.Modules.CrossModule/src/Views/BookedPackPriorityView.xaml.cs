/*
 * User control exported to MEF by name whose ViewModel property both reads and writes DataContext,
 * so the imported view model stays reachable from code.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    [Export("BookedPackPriorityView")]
    public partial class BookedPackPriorityView : UserControl
    {
	public BookedPackPriorityView() { InitializeComponent(); }

        [Import]
        public IBookedPackPriorityViewModel ViewModel
        {
	    get { return (IBookedPackPriorityViewModel)DataContext; }
	    set { DataContext = value; }
        }
    }
}
