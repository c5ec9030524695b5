/*
 * Hosts the washer carts screen; MEF injects IWasherCartsViewModel through the write-only
 * property, which assigns it as the DataContext the XAML bindings use.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using SyvaVan.Client.Modules.WashRoom.ViewModels;

namespace SyvaVan.Client.Modules.WashRoom.Views
{
    /// <summary>
    /// Interaction logic for WasherCartsView.xaml
    /// </summary>
    [Export("WasherCartsView")]
    public partial class WasherCartsView : UserControl
    {
        public WasherCartsView()
        {
            this.InitializeComponent();
        }

        [Import]
        public IWasherCartsViewModel ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
