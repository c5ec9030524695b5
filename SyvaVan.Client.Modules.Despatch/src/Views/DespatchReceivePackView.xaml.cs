using System.Collections;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Despatch.ViewModels;

namespace SyvaVan.Client.Modules.Despatch.Views
{
    /// <summary>
    /// Interaction logic for DespatchReceivePackView.xaml
    /// </summary>
    [Export("DespatchReceivePackView")]
    public partial class DespatchReceivePackView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the DespatchReceivePackView class.
        /// </summary>
        public DespatchReceivePackView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets and retrieves the view model.
        /// </summary>
        [Import]
        public IDespatchReceivePackViewModel ViewModel
        {
            // Casts DataContext back; throws if DataContext holds another type, and returns null
            // before MEF has set the import.
            get { return (IDespatchReceivePackViewModel)this.DataContext; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Fires for both added and removed rows, so the full current selection, possibly empty, is
        /// forwarded each time.
        /// </summary>
        private void resultsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IList selected = this.ResultGrid.SelectedItems;
            this.ViewModel.SetSelectedPacks(selected);
        }
    }
}
