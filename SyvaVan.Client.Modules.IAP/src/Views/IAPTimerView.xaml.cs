/*
 * Code-behind exported to MEF as "IAPTimerView"; its XAML binds to the view model MEF injects as
 * its DataContext.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.IAP.ViewModels;


namespace SyvaVan.Client.Modules.IAP.Views
{
    /// <summary>
    /// Interaction logic for IAPTimerView.xaml
    /// </summary>
    [Export("IAPTimerView")]
    public partial class IAPTimerView
    {
        
        public IAPTimerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this import after construction, and the view keeps no other reference to it.
        /// </summary>
        [Import]
        public IIAPTimerViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
