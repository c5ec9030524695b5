/*
 * Lock search results screen, exported as "LockSearchResultView" so region navigation can resolve
 * it by name.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.LocateRecord.ViewModels;

namespace SyvaVan.Client.Modules.LocateRecord.Views
{
    [Export("LockSearchResultView")]
    public partial class LockSearchResultView : UserControl
    {
        public LockSearchResultView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after InitializeComponent has run, so the view model becomes the
        /// DataContext.
        /// </summary>
        [Import]
        public ILockSearchResultViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
