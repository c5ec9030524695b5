/*
 * Hosts the non-conformance media screen, exported by string contract name and bound to a view
 * model injected by MEF.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ImagesDocumentsManagement.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ImagesDocumentsManagement.Views
{
    /// <summary>
    /// Interaction logic for NonConformanceMediaView.xaml
    /// </summary>
    [Export("NonConformanceMediaView")]
    public partial class NonConformanceMediaView : UserControl
    {
        public NonConformanceMediaView()
        {
            InitializeComponent();
        }
        [Import]
        public INonConformanceMediaViewModel ViewModel
        {
            // Write-only: injection assigns the view model straight to DataContext, and this class
            // keeps no other reference to it.
            set { DataContext = value; }
        }
    }
}
