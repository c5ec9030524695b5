/*
 * Code-behind for the active washer cart screen. It holds no logic and only links the XAML to an
 * injected view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ViewManagement.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    [Export("ActiveWasherCartView")]
    public partial class ActiveWasherCartView : UserControl
    {
        public ActiveWasherCartView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// MEF sets this after InitializeComponent has run in the constructor, so the bindings
        /// attach to an already-built visual tree.
        /// </summary>
        [Import]
        public IActiveWasherCartViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
