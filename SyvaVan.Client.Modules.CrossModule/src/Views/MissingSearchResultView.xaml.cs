/*
 * Loads the XAML and makes the MEF-imported IMissingSearchResultViewModel its DataContext; the
 * code-behind handles no events.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    /// <summary>
    /// Interaction logic for MissingSearchResultView.xaml
    /// </summary>
    [Export("MissingSearchResultView")]
    public partial class MissingSearchResultView : UserControl
    {
        public MissingSearchResultView()
        {
            // Must run first: it builds the elements declared in XAML, which the bindings then
            // resolve against the DataContext set later.
            InitializeComponent();
        }
        [Import]
        public IMissingSearchResultViewModel ViewModel
        {
            set { this.DataContext = value; }
        }
    }
}
