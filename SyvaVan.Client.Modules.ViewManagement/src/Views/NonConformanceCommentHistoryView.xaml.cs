/*
 * Code-behind for the non-conformance comment history screen. Besides taking an injected view
 * model as its DataContext, it forwards the grid's current multi-row selection to that view model
 * each time the selection changes.
 */
using System.Collections;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ViewManagement.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    [Export("NonConformanceCommentHistoryView")]
    public partial class NonConformanceCommentHistoryView : System.Windows.Controls.UserControl
    {
        public NonConformanceCommentHistoryView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The getter casts DataContext, so it returns null before injection and throws if
        /// DataContext holds another type.
        /// </summary>
        [Import]
        public INonConformanceCommentHistoryViewModel ViewModel
        {
            get { return (INonConformanceCommentHistoryViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Passes the whole SelectedItems list, not just the rows added or removed, so the view
        /// model always sees the full current selection.
        /// </summary>
        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IList items = this.resultsGrid.SelectedItems;
            this.ViewModel.SetSelectedResults(items);
        }
    }
}
