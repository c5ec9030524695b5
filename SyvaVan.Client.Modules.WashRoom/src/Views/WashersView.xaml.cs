/*
 * WPF control exported to MEF as "WashersView", bound through DataContext to its imported view
 * model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WashRoom.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.Views
{
    [Export("WashersView")]
    public partial class WashersView : UserControl
    {
        public WashersView()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// MEF sets this during composition.
        /// </summary>
        [Import]
        public IWashersViewModel ViewModel
        { set { DataContext = value; } }
    }
}
