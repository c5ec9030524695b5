/*
 * Exposes the item lookup XAML under a MEF contract name and binds it to the imported
 * IPackItemLookupViewModel.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    /// <summary>
    /// Interaction logic for PackItemLookupView.xaml
    /// </summary>
    [Export("PackItemLookupView")]
    public partial class PackItemLookupView : UserControl
    {
        public PackItemLookupView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set during MEF composition, after the constructor has run.
        /// </summary>
        [Import]
        public IPackItemLookupViewModel ViewModel
        {
            set{ this.DataContext = value;}
        }
    }
}
