/*
 * Hosts the pack search results. The view is exported as "PackSearchResultView" for region
 * navigation, and MEF's import of IPackSearchResultViewModel sets the view model as the
 * DataContext that the XAML bindings use.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    /// <summary>
    /// Interaction logic for PackSearchResultView.xaml
    /// </summary>
    [Export("PackSearchResultView")]
    public partial class PackSearchResultView : UserControl
    {
        public PackSearchResultView()
        {
            InitializeComponent();
        }

        [Import]
        public IPackSearchResultViewModel ViewModel
        {
            set { DataContext = value; }
        }
    }
}
