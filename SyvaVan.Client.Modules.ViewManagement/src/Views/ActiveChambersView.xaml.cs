/*
 * Code-behind for the active chambers screen, exported under a string contract name so a lookup by
 * that name returns this control.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ViewManagement.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    [Export("ActiveChambersView")]
    public partial class ActiveChambersView : UserControl
    {
        public ActiveChambersView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// This property is write-only: the injected view model becomes the DataContext and is not
        /// read back here.
        /// </summary>
        [Import]
        public IActiveChambersViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
