using System.Windows;
using System.Windows.Controls;
using Microsoft.Windows.Controls;

namespace SyvaVan.Client.Modules.InventoryManagement.Interactivity
{
    public partial class AddSymbolChildWindow : ChildWindow
    {
        public AddSymbolChildWindow()
        {
            this.InitializeComponent();
        }

        // Using a DependencyProperty as the backing store for ConfirmationTemplate.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ConfirmationTemplateProperty =
            DependencyProperty.Register(
                "ConfirmationTemplate",
                typeof (DataTemplate),
                typeof (AddSymbolChildWindow),
                null);
    }
}
