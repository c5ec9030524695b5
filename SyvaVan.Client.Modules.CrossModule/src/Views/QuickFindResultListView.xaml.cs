/*
 * Hosts the quick find result list. The view is exported as "QuickFindResultListView", and the
 * imported IQuickFindResultListViewModel becomes its DataContext for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    [Export("QuickFindResultListView")]
    public partial class QuickFindResultListView : UserControl
    {
        public QuickFindResultListView()
        {
            InitializeComponent();
        }

        [Import]
        public IQuickFindResultListViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
