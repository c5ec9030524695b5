/*
 * WPF control exported to MEF as "WashAreaScanView", driven by the view model imported into
 * DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WashRoom.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.Views
{
    [Export("WashAreaScanView")]
    public partial class WashAreaScanView : UserControl
    {
        /// <summary>
        /// The XAML loads here, before MEF sets the import.
        /// </summary>
        public WashAreaScanView()
        {
            this.InitializeComponent();
        }
		[Import]
        public IWashAreaScanViewModel ViewModel
        { set { DataContext = value; } }
    }
}
