/*
 * Code-behind for the SelectAutoclaveView XAML, located by its string contract name and bound to
 * the imported ISelectAutoclaveViewModel.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Autoclave.ViewModels;

namespace SyvaVan.Client.Modules.Autoclave.Views
{

    [Export("SelectAutoclaveView")]
    public partial class SelectAutoclaveView : UserControl
    {
        public SelectAutoclaveView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This DataContext assignment is the only link between the view and its view model.
        /// </summary>
        [Import]
        public ISelectAutoclaveViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
