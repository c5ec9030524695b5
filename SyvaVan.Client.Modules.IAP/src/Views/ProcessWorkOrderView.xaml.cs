/*
 * Work order processing screen registered by contract name; the imported view model is placed in
 * DataContext so the XAML can bind to it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.IAP.ViewModels;

namespace SyvaVan.Client.Modules.IAP.Views
{
    [Export("ProcessWorkOrderView")]
    public partial class ProcessWorkOrderView : UserControl
    {
        public ProcessWorkOrderView()
        {
            InitializeComponent();
        }

        [Import]
        public IProcessWorkOrderViewModel ViewModel { set { DataContext = value; } }
    }
}
