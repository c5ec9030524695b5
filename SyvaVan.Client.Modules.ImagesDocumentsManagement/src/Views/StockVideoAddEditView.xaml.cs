/*
 * A MEF-exported add/edit control for stock videos. The imported view model becomes its
 * DataContext, and the XAML bindings carry all of the editing.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
    /// <summary>
    /// Interaction logic for StockVideoAddEditView.xaml
    /// </summary>
    [Export("StockVideoAddEditView")]
    public partial class StockVideoAddEditView : UserControl
    {
        public StockVideoAddEditView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set-only. MEF sets this after the constructor runs, so the bindings attach to the view
        /// model once it is injected.
        /// </summary>
        [Import]
        public IStockVideoAddEditViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
