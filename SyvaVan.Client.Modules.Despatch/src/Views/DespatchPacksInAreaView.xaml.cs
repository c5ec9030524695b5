/*
 * Code-behind for the packs-in-area results view: MEF injects its view model as the DataContext,
 * and the getter casts it back so grid selection changes can be passed on.
 */
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Collections;
using SyvaVan.Client.Modules.Despatch.ViewModels;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.Despatch.Views
{
    /// <summary>
    /// Interaction logic for DespatchPacksInAreaView.xaml
    /// </summary>
    [Export("DespatchPacksInAreaView")]
    public partial class DespatchPacksInAreaView : UserControl
    {
        public DespatchPacksInAreaView()
        {
            InitializeComponent();
        }

        [Import]
        public IDespatchPacksInAreaViewModel ViewModel
        {
            get 
            {
                return (IDespatchPacksInAreaViewModel)this.DataContext;
            }
            set
            { 
                this.DataContext = value; 
            }
        }

        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The grid's whole current selection is passed, not the added or removed items in e,
            // so the view model always receives every selected row.
            IList l = resultsGrid.SelectedItems;

            ViewModel.SetSelectedResults(l);
        }
    }
}
