/*
 * Store filter view exported under a string contract name; MEF injects its view model, which
 * becomes the data context for its bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Transfer.ViewModels;

namespace SyvaVan.Client.Modules.Transfer.Views
{
    /// <summary>
    /// Interaction logic for TransferStoreFilterView.xaml
    /// </summary>
    [Export("TransferStoreFilterView")]
    public partial class TransferStoreFilterView : UserControl
    {
        public TransferStoreFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setter only, so the view model can't be read back through this property.
        /// </summary>
        [Import]
        public ITransferStoreFilterViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
