/*
 * Code-behind for the XAML view exported under the contract name AutoclaveAreaScanView, whose
 * bindings target the view model that MEF injects.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Autoclave.ViewModels;

namespace SyvaVan.Client.Modules.Autoclave.Views
{

    [Export("AutoclaveAreaScanView")]
    public partial class AutoclaveAreaScanView : UserControl
    {
        public AutoclaveAreaScanView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF fills this after the constructor, so DataContext is still unset while
        /// InitializeComponent runs.
        /// </summary>
        [Import]
        public IAutoclaveAreaScanViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
