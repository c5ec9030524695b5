/*
 * Wires the MEF-provided IPickListStockAddViewModel into the control's DataContext and otherwise
 * defers to XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    /// <summary>
    /// Interaction logic for PickListStockAddView.xaml
    /// </summary>
    [Export("PickListStockAddView")]
    public partial class PickListStockAddView : UserControl
    {
        public PickListStockAddView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Property import: MEF constructs the view with the parameterless constructor first, then
        /// sets this value.
        /// </summary>
        [Import]
        public IPickListStockAddViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
