/*
 * The view exported under the name AddSubCompentView for region navigation, whose DataContext is
 * the IAddSubComponentViewModel that MEF imports, so its bindings resolve against that view model.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Client.Modules.StockManagement.ViewModels;

namespace SyvaVan.Client.Modules.StockManagement.Views
{
	[Export("AddSubCompentView")]
    public partial class AddSubCompentView : UserControl
    {
        public AddSubCompentView()
        {
            InitializeComponent();
        }

        [Import]
        public IAddSubComponentViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
