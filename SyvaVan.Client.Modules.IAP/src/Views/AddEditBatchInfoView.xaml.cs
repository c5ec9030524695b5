/*
 * Code-behind exported to MEF under the contract name "AddEditBatchInfoView"; its imported view
 * model becomes the DataContext the XAML binds to.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.IAP.ViewModels;

namespace SyvaVan.Client.Modules.IAP.Views
{
    /// <summary>
    /// Interaction logic for AddEditBatchInfoView.xaml
    /// </summary>
    [Export("AddEditBatchInfoView")]
    public partial class AddEditBatchInfoView
    {
        public AddEditBatchInfoView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This import has no getter, so code can reach the view model only through DataContext
        /// after MEF sets it.
        /// </summary>
        [Import]
        public IAddEditBatchInfoViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
