/*
 * Hosts the pack image bulk update screen, exported by string contract name, with its XAML bound
 * to an injected view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
    /// <summary>
    /// Interaction logic for BulkUpdatePackImageView.xaml
    /// </summary>
    [Export("BulkUpdatePackImageView")]
    public partial class BulkUpdatePackImageView : UserControl
    {
        public BulkUpdatePackImageView()
        {
            InitializeComponent();
        }
        [Import]
        public IBulkUpdatePackImageViewModel ViewModel
        {
            // Write-only setter; MEF injects the view model once the constructor has run.
            set { DataContext = value; }
        }
    }
}
