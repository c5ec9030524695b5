/*
 * Loads the XAML and makes the MEF-imported IRemoveItemViewModel its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    /// <summary>
    /// Interaction logic for RemoveItemView.xaml
    /// </summary>
    [Export("RemoveItemView")]
    public partial class RemoveItemView : UserControl
    {
        public RemoveItemView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set-only import; the XAML bindings, not this property, are how the view talks to the
        /// view model.
        /// </summary>
        [Import]
        public IRemoveItemViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
