/*
 * MEF export named WasherLoadConfirmPacksView; when composition supplies an
 * IWasherLoadConfirmPacksViewModel, the write-only property sets it as the view's DataContext.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.Washer.ViewModels;

namespace SyvaVan.Client.Modules.Washer.Views
{
    [Export("WasherLoadConfirmPacksView")]
    public partial class WasherLoadConfirmPacksView : UserControl
    {
        public WasherLoadConfirmPacksView()
        {
            InitializeComponent();
        }

        [Import]
        public IWasherLoadConfirmPacksViewModel ViewModel
        {
            set { this.DataContext = value; }
        }

    }
}
