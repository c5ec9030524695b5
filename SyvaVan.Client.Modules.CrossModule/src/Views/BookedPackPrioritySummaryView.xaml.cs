/*
 * Exported to MEF under a string name; the view model that MEF imports is stored only as
 * DataContext, so bindings in the XAML reach it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    [Export("BookedPackPrioritySummaryView")]
    public partial class BookedPackPrioritySummaryView : UserControl
    {
	public BookedPackPrioritySummaryView() { InitializeComponent(); }

        [Import]
        public IBookedPackPrioritySummaryViewModel ViewModel
        {
	    set { DataContext = value; }
        }
    }
}
