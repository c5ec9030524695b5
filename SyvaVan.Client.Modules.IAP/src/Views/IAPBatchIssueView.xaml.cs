/*
 * Code-behind exported to MEF under "IAPBatchIssueView"; it holds no logic beyond loading its XAML
 * and taking the imported view model as DataContext.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Modules.IAP.ViewModels;


namespace SyvaVan.Client.Modules.IAP.Views
{
    /// <summary>
    /// Interaction logic for IAPBatchIssueView.xaml
    /// </summary>
    [Export("IAPBatchIssueView")]
    public partial class IAPBatchIssueView
    {
        
        public IAPBatchIssueView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after the constructor; there is no getter.
        /// </summary>
        [Import]
        public IIAPBatchIssueViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
