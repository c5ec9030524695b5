/*
 * Shows archived packs in a grid and reports every change in the grid's selection to the view
 * model that MEF injects. The view model is held only in DataContext.
 */
namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    using System.Collections;
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using SyvaVan.Client.Modules.ViewManagement.ViewModels;

    [Export("ArchivedPackManagementView")]
    public partial class ArchivedPackManagementView : UserControl
    {
        public ArchivedPackManagementView()
        {
            // Loads the XAML markup, so DataGridArea exists only after this call.
            this.InitializeComponent();
        }

        [Import]
        public IArchivedPackManagementViewModel ViewModel
        {
            // Reads back whatever DataContext holds.
            get { return (IArchivedPackManagementViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Passes the grid's SelectedItems list itself, not a copy, on each selection change. The
        /// view model must already be injected, because ViewModel is used without a null check.
        /// </summary>
        private void DataGridArea_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IList selectedItems = this.DataGridArea.SelectedItems;
            this.ViewModel.SetSelectedResults(selectedItems);
        }
    }
}
