/*
 * Lock/unlock comment popup, exported as "LockUnlockPackCommentView", the name used to navigate to
 * it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.LocateRecord.ViewModels;

namespace SyvaVan.Client.Modules.LocateRecord.Views
{
    [Export("LockUnlockPackCommentView")]
    public partial class LockUnlockPackCommentView : UserControl
    {
        public LockUnlockPackCommentView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF injects the view model after construction, and the setter only assigns the
        /// DataContext.
        /// </summary>
        [Import]
        public ILockUnlockPackCommentViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
