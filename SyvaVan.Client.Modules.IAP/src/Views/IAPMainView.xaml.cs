/*
 * Code-behind exported to MEF as "IAPMainView"; the imported view model becomes the DataContext
 * its XAML binds against.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.IAP.ViewModels;


namespace SyvaVan.Client.Modules.IAP.Views
{
    /// <summary>
    /// Interaction logic for IAPMainView.xaml
    /// </summary>
    [Export("IAPMainView")]
    public partial class IAPMainView
    {
        
        public IAPMainView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this import after construction, and the view keeps no other reference to it.
        /// </summary>
        [Import]
        public IIAPMainViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
