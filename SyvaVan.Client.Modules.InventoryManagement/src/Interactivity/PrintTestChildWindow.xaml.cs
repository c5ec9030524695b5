/*
 * Code-behind for the child window that PrintTestChildWindowAction opens by default; it registers
 * a ConfirmationTemplate DataTemplate dependency property defaulting to null, and the constructor
 * loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Windows.Controls;

namespace SyvaVan.Client.Modules.InventoryManagement.Interactivity
{
    public partial class PrintTestChildWindow : ChildWindow
    {
        public static readonly DependencyProperty ConfirmationTemplateProperty =
            DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate), typeof(PrintTestChildWindow), new PropertyMetadata(null));

        public PrintTestChildWindow()
        {
            this.InitializeComponent();
        }
    }
}
