/*
 * Code-behind for the XAML view exported as SelectAutoclaveTrolleyView, whose bindings go to the
 * ISelectAutoclaveTrolleyViewModel that MEF injects.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Autoclave.ViewModels;

namespace SyvaVan.Client.Modules.Autoclave.Views
{

    [Export("SelectAutoclaveTrolleyView")]
    public partial class SelectAutoclaveTrolleyView : UserControl
    {
        public SelectAutoclaveTrolleyView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Filled after the constructor; DataContext stays null until then.
        /// </summary>
        [Import]
        public ISelectAutoclaveTrolleyViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
