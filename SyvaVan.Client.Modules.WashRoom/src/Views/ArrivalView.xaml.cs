/*
 * WPF control exported to MEF under the contract name "ArrivalView", so it can be looked up by
 * that string.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WashRoom.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.Views
{
    [Export("ArrivalView")]
    public partial class ArrivalView : UserControl
    {
        public ArrivalView()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// After construction, MEF sets this write-only import, and the value becomes the
        /// DataContext.
        /// </summary>
        [Import]
        public IArrivalViewModel ViewModel
        { set { DataContext = value; } }
    }
}
