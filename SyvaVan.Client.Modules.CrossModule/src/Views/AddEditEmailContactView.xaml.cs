/*
 * Exported to MEF by name; MEF sets the view model property after construction, and the write-only
 * setter stores it as the control's data context.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    [Export("AddEditEmailContactView")]
    public partial class AddEditEmailContactView : UserControl
    {
	public AddEditEmailContactView() { InitializeComponent(); }

        [Import]
        public IAddEditEmailContactViewModel ViewModel
        {
	    set { DataContext = value; }
        }
    }
}
