/*
 * Code-behind for the load/unload choice popup; InitializeComponent loads the XAML, and
 * ConfirmationTemplate is an optional DataTemplate dependency property that starts as null.
 */
using System.Windows;
using Microsoft.Windows.Controls;

namespace SyvaVan.Client.Modules.WashRoom.Interactivity
{
    public partial class LoadUnloadConfirmationChildWindow : ChildWindow
    {
        public static readonly DependencyProperty ConfirmationTemplateProperty =
            DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate),
            typeof(LoadUnloadConfirmationChildWindow), new PropertyMetadata(null));

        public LoadUnloadConfirmationChildWindow()
        {
            InitializeComponent();
        }
    }
}
