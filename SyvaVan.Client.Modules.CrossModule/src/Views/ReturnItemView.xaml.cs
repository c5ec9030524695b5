/*
 * Pairs the return-item XAML with the IReturnItemViewModel that MEF supplies, setting it as
 * DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.CrossModule.ViewModels;

namespace SyvaVan.Client.Modules.CrossModule.Views
{
    /// <summary>
    /// Interaction logic for ReturnItemView.xaml
    /// </summary>
    [Export("ReturnItemView")]
    public partial class ReturnItemView : UserControl
    {
        public ReturnItemView()
        {
            // Builds the XAML element tree; bindings stay unresolved until the import sets
            // DataContext.
            InitializeComponent();
        }

        [Import]
        public IReturnItemViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
