/*
 * Hosts a result grid and, on each selection change, hands the grid's whole selection to the view
 * model that MEF imports and sets as DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    [Export("AdHocPrintSearchResultView")]
    public partial class AdHocPrintSearchResultView : UserControl
    {
        public AdHocPrintSearchResultView()
        {
            InitializeComponent();
        }

        [Import]
        public IAdHocPrintSearchResultViewModel ViewModel
        {
            set{ this.DataContext = value; }
            get{ return (IAdHocPrintSearchResultViewModel)this.DataContext; }
        }

        private void resultDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItems holds every selected row, not only the rows added or removed in e, so
            // the view model gets the full current selection each time.
            ViewModel.SetSelectedResults(resultDataGrid.SelectedItems);
        }
    }
}
