/*
 * WPF control exported to MEF under "SelectWasherView", bound to whatever view model MEF imports.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WashRoom.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.Views
{
    [Export("SelectWasherView")]
    public partial class SelectWasherView : UserControl
    {
        public SelectWasherView()
        {
            this.InitializeComponent();
        }
		/// <summary>
		/// This write-only import is stored straight into DataContext.
		/// </summary>
		[Import]
        public ISelectWasherViewModel ViewModel
        { set { DataContext = value; } }
    }
}
