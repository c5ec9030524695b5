/*
 * WPF control exported to MEF as "WasherCartLoadView", whose bindings read the imported view
 * model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WashRoom.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.Views
{
    [Export("WasherCartLoadView")]
    public partial class WasherCartLoadView : UserControl
    {
        public WasherCartLoadView()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// MEF sets this once after construction, and the value becomes the DataContext.
        /// </summary>
        [Import]
        public IWasherCartLoadViewModel ViewModel
        { set { DataContext = value; } }
    }
}
