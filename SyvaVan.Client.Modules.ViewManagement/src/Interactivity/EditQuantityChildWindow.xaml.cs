/*
 * Code-behind for a popup child window that loads its XAML in the constructor and registers a
 * DataTemplate-typed ConfirmationTemplate dependency property.
 */
using Microsoft.Windows.Controls;
using System.Windows;

namespace SyvaVan.Client.Modules.ViewManagement.Interactivity
{
    public partial class EditQuantityChildWindow : ChildWindow
    {
        public static readonly DependencyProperty ConfirmationTemplateProperty = DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate), typeof(EditQuantityChildWindow), null);

        public EditQuantityChildWindow()
        {
            InitializeComponent();
        }
    }
}
