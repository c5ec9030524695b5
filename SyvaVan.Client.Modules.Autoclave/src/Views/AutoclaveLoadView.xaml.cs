/*
 * Code-behind for the AutoclaveLoadView XAML, which MEF finds by its string contract name and
 * binds to the IAutoclaveLoadViewModel import.
 */
using System.ComponentModel.Composition;

using System.Windows.Controls;

using SyvaVan.Client.Modules.Autoclave.ViewModels;

namespace SyvaVan.Client.Modules.Autoclave.Views
{
    [Export("AutoclaveLoadView")]
    public partial class AutoclaveLoadView : UserControl
    {
        public AutoclaveLoadView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// There is no getter; the view model can be reached only through DataContext.
        /// </summary>
        [Import]
        public IAutoclaveLoadViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
