/*
 * Code-behind for a ChildWindow dialog used to pick a procedure extra. It loads its XAML on
 * construction and registers a ConfirmationTemplate DataTemplate dependency property that defaults
 * to null.
 */
using Microsoft.Windows.Controls;
using System.Windows;

namespace SyvaVan.Client.Modules.BookingsManagement.Interactivity
{
    /// <summary>
    /// Interaction logic for SelectProcedureExtraChildWindow.xaml
    /// </summary>
    public partial class SelectProcedureExtraChildWindow : ChildWindow
    {
        public SelectProcedureExtraChildWindow()
        {
            this.InitializeComponent();
        }

        public static readonly DependencyProperty ConfirmationTemplateProperty =
              DependencyProperty.Register(
                      "ConfirmationTemplate",
                      typeof(DataTemplate),
                      typeof(SelectProcedureExtraChildWindow),
                      new PropertyMetadata(null));
    }
}
