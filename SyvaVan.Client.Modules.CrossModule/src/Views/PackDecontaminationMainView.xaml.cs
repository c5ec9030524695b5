/*
 * User control exported to MEF as PackDecontaminationActiveView; its ViewModel property reads and
 * writes DataContext, so code can get the imported view model back.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    [Export("PackDecontaminationActiveView")]
    public partial class PackDecontaminationActiveView : UserControl
    {
	public PackDecontaminationActiveView() { InitializeComponent(); }

        [Import]
        public IPackDecontaminationActiveViewModel ViewModel
        {
	    get { return (IPackDecontaminationActiveViewModel)DataContext; }
	    set { DataContext = value; }
        }
    }
}
