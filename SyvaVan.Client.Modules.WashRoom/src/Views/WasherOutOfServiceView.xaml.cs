/*
 * WPF control exported to MEF under the contract name "WasherOutOfServiceView"; the view model
 * that MEF imports becomes its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WashRoom.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.Views
{
    /// <summary>
    /// Interaction logic for WasherOutOfServiceView.xaml
    /// </summary>
    [Export("WasherOutOfServiceView")]
    public partial class WasherOutOfServiceView : UserControl
    {
        public WasherOutOfServiceView()
        {
            this.InitializeComponent();
        }


        /// <summary>
        /// This import is setter-only, so reading the view model back means going through
        /// DataContext.
        /// </summary>
        [Import]
        public IWasherOutOfServiceViewModel ViewModel
        { set { DataContext = value; } }
    }
}
