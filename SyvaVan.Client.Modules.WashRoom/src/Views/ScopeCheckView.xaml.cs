/*
 * WPF control exported to MEF under the contract name "ScopeCheckView", which takes its
 * DataContext from an imported view model.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WashRoom.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.Views
{
    /// <summary>
    /// Interaction logic for ScopeCheckView.xaml
    /// </summary>
    [Export("ScopeCheckView")]
    public partial class ScopeCheckView : UserControl
    {
        public ScopeCheckView()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// MEF sets this after the constructor has run, so the XAML tree already exists when the
        /// bindings attach.
        /// </summary>
        [Import]
        public IScopeCheckViewModel ViewModel
        { set { DataContext = value; } }
    }
}
