/*
 * Binds the statistics XAML to the imported view model and keeps packGrid as wide as its first
 * three columns.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    /// <summary>
    /// Interaction logic for ProductionStatisticsView.xaml
    /// </summary>
    [Export("ProductionStatisticsView")]
    public partial class ProductionStatisticsView : UserControl
    {
        public ProductionStatisticsView()
        {
            InitializeComponent();
        }

        [Import]
        public IProductionStatisticsViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }

        private void packGrid_LayoutUpdated(object sender, System.EventArgs e)
        {
            // Sums the first three columns' ActualWidth plus 30, e.g. 100 + 80 + 120 gives 330;
            // packGrid needs at least three columns, and the resize can start another layout pass.
            packGrid.Width = packGrid.Columns[0].ActualWidth + packGrid.Columns[1].ActualWidth + packGrid.Columns[2].ActualWidth + 30;
        }
    }
}
