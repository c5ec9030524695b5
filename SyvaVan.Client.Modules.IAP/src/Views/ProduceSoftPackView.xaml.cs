/*
 * Code-behind exported to MEF under "ProduceSoftPackView"; the view model MEF imports becomes its
 * DataContext.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.IAP.ViewModels;

namespace SyvaVan.Client.Modules.IAP.Views
{
    /// <summary>
    /// Interaction logic for ProduceSoftPackView.xaml
    /// </summary>
    [Export("ProduceSoftPackView")]
    public partial class ProduceSoftPackView 
    {
        public ProduceSoftPackView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this write-only import after construction, replacing DataContext.
        /// </summary>
        [Import]
        public IProduceSoftPackViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
