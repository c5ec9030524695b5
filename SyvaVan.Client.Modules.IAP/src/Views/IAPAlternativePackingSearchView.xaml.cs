/*
 * Touch-screen view for searching alternative packing, registered under a string contract name and
 * bound to its view model through DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.IAP.ViewModels;

namespace SyvaVan.Client.Modules.IAP.Views
{
    [Export("IAPAlternativePackingSearchView")]
    public partial class IAPAlternativePackingSearchView : UserControl
    {
        public IAPAlternativePackingSearchView()
        {
            InitializeComponent();
        }

        [Import]
        public IIAPAlternativePackingSearchViewModel ViewModel
        {
            // The getter casts DataContext, so it throws InvalidCastException if DataContext holds
            // another type.
            get { return (IIAPAlternativePackingSearchViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }
    }
}
