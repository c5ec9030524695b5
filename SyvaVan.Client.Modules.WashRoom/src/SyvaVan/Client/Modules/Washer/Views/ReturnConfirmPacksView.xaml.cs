/*
 * Exported to MEF as ReturnConfirmPacksView; the imported IReturnConfirmPacksViewModel is assigned
 * to DataContext, so the view's bindings resolve against it.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.Washer.ViewModels;

namespace SyvaVan.Client.Modules.Washer.Views
{
    [Export("ReturnConfirmPacksView")]
    public partial class ReturnConfirmPacksView : UserControl
    {
        public ReturnConfirmPacksView()
        {
            InitializeComponent();
        }

        [Import]
        public IReturnConfirmPacksViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
