/*
 * Soft-pack selection screen registered under a contract name; the imported view model becomes its
 * DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.IAP.ViewModels;

namespace SyvaVan.Client.Modules.IAP.Views
{
    [Export("SelectSoftPackView")]
    public partial class SelectSoftPackView : UserControl
    {
        public SelectSoftPackView()
        {
            InitializeComponent();
        }

        [Import]
        public ISelectSoftPackViewModel ViewModel { set { DataContext = value; } }
    }
}
