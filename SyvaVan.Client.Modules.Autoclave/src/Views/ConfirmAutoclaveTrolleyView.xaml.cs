/*
 * Code-behind for the ConfirmAutoclaveTrolleyView XAML, exported by string contract name and bound
 * to the IConfirmAutoclaveTrolleyViewModel that MEF imports.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Autoclave.ViewModels;

namespace SyvaVan.Client.Modules.Autoclave.Views
{

    [Export("ConfirmAutoclaveTrolleyView")]
    public partial class ConfirmAutoclaveTrolleyView : UserControl
    {
        public ConfirmAutoclaveTrolleyView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set during composition after InitializeComponent, so the bindings resolve only from this
        /// point.
        /// </summary>
        [Import]
        public IConfirmAutoclaveTrolleyViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
