/*
 * Code-behind for the XAML view exported as AutoclaveView, with its imported IAutoclaveViewModel
 * as the data context.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Autoclave.ViewModels;

namespace SyvaVan.Client.Modules.Autoclave.Views
{

    [Export("AutoclaveView")]
    public partial class AutoclaveView : UserControl
    {
        public AutoclaveView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only: apart from DataContext, the view keeps no reference to the view model.
        /// </summary>
        [Import]
        public IAutoclaveViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
