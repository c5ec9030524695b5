/*
 * Code-behind for the active storage cabinets screen, exported to MEF by name and bound to an
 * imported view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ViewManagement.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    [Export("ActiveStorageCabinetsView")]
    public partial class ActiveStorageCabinetsView : UserControl
    {
        public ActiveStorageCabinetsView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// When MEF satisfies this import, the view model becomes the DataContext, so the bindings
        /// resolve against it.
        /// </summary>
        [Import]
        public IActiveStorageCabinetsViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
