/*
 * Code-behind for a popup child window that loads its XAML layout in the constructor and registers
 * a ConfirmationTemplate dependency property of type DataTemplate with no default metadata.
 */
using Microsoft.Windows.Controls;
using System.Windows;

namespace SyvaVan.Client.Modules.ViewManagement.Interactivity
{
    public partial class DecontaminationReprintOptionChildWindow : ChildWindow
    {
        public static readonly DependencyProperty ConfirmationTemplateProperty = DependencyProperty.Register("ConfirmationTemplate", typeof(DataTemplate), typeof(DecontaminationReprintOptionChildWindow), null);

        public DecontaminationReprintOptionChildWindow()
        {
            InitializeComponent();
        }

    }
}
