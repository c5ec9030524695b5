/*
 * Builds the stock lookup XAML and uses the MEF-imported IScanStockLookUpViewModel as DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    /// <summary>
    /// Interaction logic for ScanStockLookUpView.xaml
    /// </summary>
    [Export("ScanStockLookUpView")]
    public partial class ScanStockLookUpView : UserControl
    {
        public ScanStockLookUpView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// A required single import; composition fails if no IScanStockLookUpViewModel export, or
        /// more than one, is available.
        /// </summary>
        [Import]
        public IScanStockLookUpViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
