/*
 * Hosts the quick find entry screen. The view is exported as "QuickFindView", and MEF sets the
 * imported IQuickFindViewModel as its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    [Export("QuickFindView")]
    public partial class QuickFindView : UserControl
    {
        public QuickFindView()
        {
            InitializeComponent();
        }

        [Import]
        public IQuickFindViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
