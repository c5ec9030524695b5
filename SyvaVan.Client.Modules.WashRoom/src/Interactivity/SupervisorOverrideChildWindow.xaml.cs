/*
 * Code-behind for the supervisor override popup; InitializeComponent loads its XAML, and
 * ConfirmationTemplate is a DataTemplate dependency property starting at null.
 */
using System.Windows;
using Microsoft.Windows.Controls;

namespace SyvaVan.Client.Modules.WashRoom.Interactivity
{
    public partial class SupervisorOverrideChildWindow : ChildWindow
    {
        public static readonly DependencyProperty ConfirmationTemplateProperty =
            DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate),
            typeof(SupervisorOverrideChildWindow), new PropertyMetadata(null));

        public SupervisorOverrideChildWindow()
        {
            InitializeComponent();
        }
    }
}
