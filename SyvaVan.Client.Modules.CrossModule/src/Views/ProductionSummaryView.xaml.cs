/*
 * Loads the summary XAML and binds it to the IProductionSummaryViewModel that MEF imports; no
 * event handling happens in code-behind.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    /// <summary>
    /// Interaction logic for ProductionSummaryView.xaml
    /// </summary>
    [Export("ProductionSummaryView")]
    public partial class ProductionSummaryView : UserControl
    {
        public ProductionSummaryView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Filled only when the container composes the view; a view created with new gets no view
        /// model.
        /// </summary>
        [Import]
        public IProductionSummaryViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
