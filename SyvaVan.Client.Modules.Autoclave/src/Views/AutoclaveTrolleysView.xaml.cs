/*
 * Code-behind for the AutoclaveTrolleysView XAML, exported under that string name and driven
 * entirely by bindings to its imported view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.Autoclave.ViewModels;

namespace SyvaVan.Client.Modules.Autoclave.Views
{

    [Export("AutoclaveTrolleysView")]
    public partial class AutoclaveTrolleysView : UserControl
    {
        public AutoclaveTrolleysView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This runs after the constructor, so the XAML bindings have no source until here.
        /// </summary>
        [Import]
        public IAutoclaveTrolleysViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
