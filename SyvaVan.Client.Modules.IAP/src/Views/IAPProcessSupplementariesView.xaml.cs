/*
 * Code-behind exported to MEF as "IAPProcessSupplementariesView" that uses the imported view model
 * as its DataContext. It forwards the grid's current multi-row selection to the view model each
 * time that selection changes.
 */
using System.Collections;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.IAP.ViewModels;


namespace SyvaVan.Client.Modules.IAP.Views
{
    /// <summary>
    /// Interaction logic for IAPProcessSupplementariesView.xaml
    /// </summary>
    [Export("IAPProcessSupplementariesView")]
    public partial class IAPProcessSupplementariesView : UserControl
    {
        public IAPProcessSupplementariesView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unlike the other views, this import has a getter, which casts DataContext back so the
        /// selection handler can call the view model.
        /// </summary>
        [Import]
        public IIAPProcessSupplementariesViewModel ViewModel
        {
            get { return (IIAPProcessSupplementariesViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }
        /// <summary>
        /// This handler is attached to the grid named dgProcessSupplementaries in the XAML.
        /// </summary>
        private void dgProcessSupplementaries_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The grid's whole current selection is passed as a list, not just the added or
            // removed rows in e. If three rows are selected and one is deselected, the view model
            // receives the remaining two.
            IList selectedItems = dgProcessSupplementaries.SelectedItems;
            ViewModel.SetSelectedProcessSupplementaries(selectedItems);
        }
    }
}
