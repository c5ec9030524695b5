/*
 * WPF control exported to MEF by the contract name "WasherExtraProcessView", which takes its
 * DataContext from an imported view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WashRoom.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.Views
{
    [Export("WasherExtraProcessView")]
    public partial class WasherExtraProcessView : UserControl
    {
        public WasherExtraProcessView()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Setter-only import, stored directly as DataContext for the XAML.
        /// </summary>
        [Import]
        public IWasherExtraProcessViewModel ViewModel
        { set { DataContext = value; } }
    }
}
