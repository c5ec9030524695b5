/*
 * Set-checking screen registered under a contract name, with the imported view model assigned as
 * its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.IAP.ViewModels;


namespace SyvaVan.Client.Modules.IAP.Views
{
    [Export("SetCheckingView")]
    public partial class SetCheckingView : UserControl
    {
        public SetCheckingView()
        {
            InitializeComponent();
        }

        [Import]
        public ISetCheckingViewModel ViewModel { set { DataContext = value; } }
    }
}
