/*
 * Code-behind for the dialog that asks how a schedule edit applies; it loads its XAML layout and
 * registers a ConfirmationTemplate dependency property holding a DataTemplate.
 */
using System.Windows;
using Microsoft.Windows.Controls;

namespace SyvaVan.Client.Modules.Transport.Interactivity
{
    public partial class ScheduleEditTypeChildWindow : ChildWindow
    {
        public ScheduleEditTypeChildWindow()
        {
            this.InitializeComponent();
        }

        public static readonly DependencyProperty ConfirmationTemplateProperty =
            DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate), typeof(ScheduleEditTypeChildWindow), null);
    }
}
