/*
 * Code-behind for the autoclave cycle reset edit screen, exported under a string contract name for
 * resolution by name.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.ViewManagement.ViewModels;

namespace SyvaVan.Client.Modules.ViewManagement.Views
{
    [Export("AutoclaveCycleResetEditView")]
    public partial class AutoclaveCycleResetEditView : UserControl
    {
        public AutoclaveCycleResetEditView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The injected view model becomes the DataContext. All behaviour behind the bindings lives
        /// in that view model.
        /// </summary>
        [Import]
        public IAutoclaveCycleResetEditViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
