namespace SyvaVan.Client.Modules.Despatch.Views
{
    using System.Collections;
    using System.ComponentModel.Composition;
    using System.Windows.Controls;
    using ViewModels;

    /// <summary>
    /// Interaction logic for DespatchReprintView.xaml
    /// </summary>
    [Export("DespatchReprintView")]
    public partial class DespatchReprintView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the DespatchReprintView class.
        /// </summary>
        public DespatchReprintView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets and retrieves the view model.
        /// </summary>
        [Import]
        public IDespatchReprintViewModel ViewModel
        {
            // Reads through DataContext, so replacing DataContext elsewhere changes what this
            // returns; a non-matching type throws InvalidCastException.
            get { return (IDespatchReprintViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Passes the grid's whole SelectedItems list rather than the change in e, so the view
        /// model sees the complete selection, possibly empty.
        /// </summary>
        private void resultDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IList selected = this.resultDataGrid.SelectedItems;
            this.ViewModel.SetSelectedResults(selected);
        }
    }
}
