/*
 * Code-behind for the active autoclaves screen, exported to MEF under its string contract name so
 * it can be resolved by that name.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ViewManagement.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    [Export("ActiveAutoclavesView")]
    public partial class ActiveAutoclavesView : UserControl
    {
        public ActiveAutoclavesView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// MEF sets this import after construction, which makes the view model the DataContext for
        /// the XAML bindings.
        /// </summary>
        [Import]
        public IActiveAutoclavesViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
