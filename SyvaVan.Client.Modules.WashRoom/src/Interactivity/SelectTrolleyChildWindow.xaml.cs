/*
 * Code-behind for the trolley selection popup; the constructor loads the XAML, and
 * ConfirmationTemplate can carry a DataTemplate, defaulting to null.
 */
using System.Windows;
using Microsoft.Windows.Controls;

namespace SyvaVan.Client.Modules.WashRoom.Interactivity
{
    public partial class SelectTrolleyChildWindow : ChildWindow
    {
        public static readonly DependencyProperty ConfirmationTemplateProperty =
           DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate),
           typeof(SelectTrolleyChildWindow), new PropertyMetadata(null));

        public SelectTrolleyChildWindow()
        {
            InitializeComponent();
        }
    }
}
