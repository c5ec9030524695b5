/*
 * Code-behind for the XAML view exported as AutoclaveTrolleyLoadView, whose data context is the
 * IAutoclaveTrolleyLoadViewModel that MEF supplies.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Autoclave.ViewModels;

namespace SyvaVan.Client.Modules.Autoclave.Views
{

    [Export("AutoclaveTrolleyLoadView")]
    public partial class AutoclaveTrolleyLoadView : UserControl
    {
        public AutoclaveTrolleyLoadView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This is a required import, so composition of this part fails if no matching export
        /// exists.
        /// </summary>
        [Import]
        public IAutoclaveTrolleyLoadViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
