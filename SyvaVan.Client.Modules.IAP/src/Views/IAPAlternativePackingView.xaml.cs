/*
 * Alternative packing screen registered under its contract name; its view model is injected and
 * becomes the DataContext for bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.IAP.ViewModels;

namespace SyvaVan.Client.Modules.IAP.Views
{
    [Export("IAPAlternativePackingView")]
    public partial class IAPAlternativePackingView : UserControl
    {
        public IAPAlternativePackingView()
        {
            InitializeComponent();
        }

        [Import]
        public IIAPAlternativePackingViewModel ViewModel { set { DataContext = value; } }
    }
}
