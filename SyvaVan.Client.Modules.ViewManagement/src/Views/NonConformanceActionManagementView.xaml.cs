/*
 * Lists results in resultsGrid and hands the grid's current selection to the view model on every
 * selection change. MEF injects that view model, and DataContext holds it.
 */
namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    using System.Collections;
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.ViewManagement.ViewModels;

    [Export("NonConformanceActionManagementView")]
    public partial class NonConformanceActionManagementView : UserControl
    {
        public NonConformanceActionManagementView()
        {
            // Builds the controls declared in XAML, so resultsGrid exists only after this call.
            this.InitializeComponent();
        }

        [Import]
        public INonConformanceActionManagementViewModel ViewModel
        {
            // Returns the DataContext cast to the view model interface, so it is meaningful only
            // after the import has run.
            get { return (INonConformanceActionManagementViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Forwards the grid's own SelectedItems list, not a snapshot, so the view model receives
        /// the current rows each time. This depends on ViewModel being set first.
        /// </summary>
        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IList selectedItems = this.resultsGrid.SelectedItems;
            this.ViewModel.SetSelectedResults(selectedItems);
        }
    }
}
