/*
 * The view exported under the name EditSubCompentView, which AddSubcompentViewModel navigates to
 * in PopupRegion. It binds to the view model that MEF imports into DataContext.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Modules.StockManagement.ViewModels;

namespace SyvaVan.Client.Modules.StockManagement.Views
{
	[Export("EditSubCompentView")]
    public partial class EditSubCompentView : UserControl
    {
        public EditSubCompentView()
        {
            InitializeComponent();
        }

        [Import]
        public IEditSubComponentViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
