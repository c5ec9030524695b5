/*
 * Shows search results in a grid bound to the MEF-imported view model and reports the grid's whole
 * selection back to it whenever the selection changes.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;


namespace SyvaVan.Client.Modules.CrossModule.Views
{
    /// <summary>
    /// Interaction logic for PackCommentEditSearchResultView.xaml
    /// </summary>
    [Export("PackCommentEditSearchResultView")]
    public partial class PackCommentEditSearchResultView : UserControl
    {
        public PackCommentEditSearchResultView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackCommentEditSearchResultViewModel ViewModel
        {
            set { this.DataContext = value; }
            // Reads the view model back from DataContext, so the selection handler works only
            // after the import has set it.
            get { return (IPackCommentEditSearchResultViewModel)this.DataContext; }
        }

        private void resultDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.SetSelectedResults(resultDataGrid.SelectedItems);
        }
    }
}
