/*
 * User control exported to MEF by name, whose write-only ViewModel property makes the imported
 * view model its data context.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    [Export("AlertScanView")]
    public partial class AlertScanView : UserControl
    {
	public AlertScanView() { InitializeComponent(); }

        [Import]
        public IAlertScanViewModel ViewModel
        {
	    set { DataContext = value; }
        }
    }
}
