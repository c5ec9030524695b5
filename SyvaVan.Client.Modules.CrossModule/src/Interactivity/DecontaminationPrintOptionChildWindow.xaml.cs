/*
 * Code-behind for a ChildWindow: the constructor loads its XAML through InitializeComponent, and
 * the class registers a DataTemplate-typed ConfirmationTemplate dependency property with no
 * default metadata.
 */
using System.Windows;
using Microsoft.Windows.Controls;

namespace SyvaVan.Client.Modules.CrossModule.Interactivity
{
    public partial class DecontaminationPrintOptionChildWindow : ChildWindow
    {
        public static readonly DependencyProperty ConfirmationTemplateProperty =
            DependencyProperty.Register("ConfirmationTemplate", typeof (DataTemplate), typeof (DecontaminationPrintOptionChildWindow), null);

        public DecontaminationPrintOptionChildWindow()
        {
            this.InitializeComponent();
        }
    }
}
