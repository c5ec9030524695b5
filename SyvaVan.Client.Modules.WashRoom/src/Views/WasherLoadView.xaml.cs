/*
 * WPF control exported to MEF as "WasherLoadView"; its imported view model becomes the DataContext
 * for the bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WashRoom.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.Views
{
    [Export("WasherLoadView")]
    public partial class WasherLoadView : UserControl
    {
        public WasherLoadView()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// MEF fills this after the constructor runs.
        /// </summary>
        [Import]
        public IWasherLoadViewModel ViewModel
        { set { DataContext = value; } }
    }
}
