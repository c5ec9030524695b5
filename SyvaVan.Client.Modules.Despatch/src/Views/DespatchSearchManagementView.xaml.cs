/*
 * Code-behind for the store management results view, exported as "DespatchStoreManagementView".
 * Like the packs-in-area view, it takes its view model from MEF as the DataContext and passes each
 * grid selection change to SetSelectedResults.
 */
using SyvaVan.Client.Modules.Despatch.ViewModels;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using System.Collections;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.Despatch.Views
{
    /// <summary>
    /// Interaction logic for DespatchStoreManagementView.xaml
    /// </summary>
    [Export("DespatchStoreManagementView")]
    public partial class DespatchStoreManagementView : UserControl
    {
        public DespatchStoreManagementView()
        {
            InitializeComponent();
        }

        [Import]
        public IDespatchStoreManagementViewModel ViewModel
        {
            get 
            { 
                return (IDespatchStoreManagementViewModel)this.DataContext; 
            }
            set 
            { 
                this.DataContext = value; 
            }
        }

        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItems is passed whole on each change, so a selection of several rows reaches
            // the view model as a single list.
            IList l = resultsGrid.SelectedItems;

            ViewModel.SetSelectedResults(l);
        }
    }
}
