/*
 * Exported to MEF under a string name; the view model MEF imports is assigned as DataContext for
 * the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    [Export("ExternalDeconSendView")]
    public partial class ExternalDeconSendView : UserControl
    {
	public ExternalDeconSendView() { InitializeComponent(); }

        [Import]
        public IExternalDeconSendViewModel ViewModel
        {
	    set { DataContext = value; }
        }
    }
}
