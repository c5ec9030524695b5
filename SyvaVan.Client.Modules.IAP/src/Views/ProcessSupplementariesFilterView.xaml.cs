/*
 * Code-behind exported to MEF as "ProcessSupplementariesFilterView", whose XAML binds to the
 * imported view model set as its DataContext.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.IAP.ViewModels;

namespace SyvaVan.Client.Modules.IAP.Views
{
    /// <summary>
    /// Interaction logic for ProcessSupplementariesFilterView.xaml
    /// </summary>
    [Export("ProcessSupplementariesFilterView")]
    public partial class ProcessSupplementariesFilterView
    {
        public ProcessSupplementariesFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This write-only import is set by MEF after the constructor has run InitializeComponent,
        /// so the view model is not available during that call.
        /// </summary>
        [Import]
        public IProcessSupplementariesFilterViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
