/*
 * Registers this control with MEF under its contract name and binds its XAML to the imported
 * IScanStockItemLookUpViewModel.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    /// <summary>
    /// Interaction logic for ScanStockItemLookUpView.xaml
    /// </summary>
    [Export("ScanStockItemLookUpView")]
    public partial class ScanStockItemLookUpView : UserControl
    {
        public ScanStockItemLookUpView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// MEF sets this once the exported view is composed; child elements inherit the DataContext
        /// it assigns.
        /// </summary>
        [Import]
        public IScanStockItemLookUpViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
