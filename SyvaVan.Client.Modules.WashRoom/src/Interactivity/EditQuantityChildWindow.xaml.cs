/*
 * Code-behind for the edit-quantity popup: the constructor loads its XAML through
 * InitializeComponent, and ConfirmationTemplate can hold a DataTemplate, null by default.
 */
using System.Windows;
using Microsoft.Windows.Controls;

namespace SyvaVan.Client.Modules.WashRoom.Interactivity
{
    public partial class EditQuantityChildWindow : ChildWindow
    {
        public static readonly DependencyProperty ConfirmationTemplateProperty =
            DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate),
            typeof(EditQuantityChildWindow), new PropertyMetadata(null));

        public EditQuantityChildWindow()
        {
            InitializeComponent();
        }
    }
}
