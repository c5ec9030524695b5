/*
 * Screen for picking a transfer point quantity, registered by contract name, with its injected
 * view model acting as the binding DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.IAP.ViewModels;

namespace SyvaVan.Client.Modules.IAP.Views
{
    [Export("SelectTransferPointQuantityView")]
    public partial class SelectTransferPointQuantityView : UserControl
    {
        public SelectTransferPointQuantityView()
        {
            InitializeComponent();
        }

        [Import]
        public ISelectTransferPointQuantityViewModel ViewModel { set { DataContext = value; } }
    }
}
