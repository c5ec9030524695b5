/*
 * Code-behind for the AutoclaveAreaView XAML; NonShared makes MEF build a fresh view for each
 * request of this contract instead of reusing one.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

using SyvaVan.Client.Modules.Autoclave.ViewModels;

namespace SyvaVan.Client.Modules.Autoclave.Views
{

    [Export("AutoclaveAreaView"), PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public partial class AutoclaveAreaView : UserControl
    {
        public AutoclaveAreaView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only import: the view model is used only as the DataContext for the XAML bindings.
        /// </summary>
        [Import]
        public IAutoclaveAreaViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
