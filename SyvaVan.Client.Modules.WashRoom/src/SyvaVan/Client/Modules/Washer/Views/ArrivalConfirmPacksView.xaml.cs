/*
 * MEF exports this view under the contract name ArrivalConfirmPacksView; composition imports an
 * IArrivalConfirmPacksViewModel, and the setter makes it the DataContext for the XAML bindings.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.Washer.ViewModels;

namespace SyvaVan.Client.Modules.Washer.Views
{
    [Export("ArrivalConfirmPacksView")]
    public partial class ArrivalConfirmPacksView : UserControl
    {
        public ArrivalConfirmPacksView()
        {
            InitializeComponent();
        }

        [Import]
        public IArrivalConfirmPacksViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
