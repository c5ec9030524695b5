/*
 * Code-behind for a ChildWindow that calls InitializeComponent on construction and registers a
 * ConfirmationTemplate dependency property of type DataTemplate.
 */
using System.Windows;
using Microsoft.Windows.Controls;

namespace SyvaVan.Client.Modules.CrossModule.Interactivity
{
    public partial class EditQuantityChildWindow : ChildWindow
    {
        public static readonly DependencyProperty ConfirmationTemplateProperty =
            DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate), typeof(EditQuantityChildWindow), null);

        public EditQuantityChildWindow()
        {
            this.InitializeComponent();
        }
    }
}
