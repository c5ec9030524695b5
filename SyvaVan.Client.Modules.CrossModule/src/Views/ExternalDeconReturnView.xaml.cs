/*
 * User control exported to MEF by name; its write-only ViewModel property makes the imported view
 * model the data context.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    [Export("ExternalDeconReturnView")]
    public partial class ExternalDeconReturnView : UserControl
    {
	public ExternalDeconReturnView() { InitializeComponent(); }

        [Import]
        public IExternalDeconReturnViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
