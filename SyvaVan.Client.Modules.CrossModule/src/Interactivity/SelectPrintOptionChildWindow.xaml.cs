/*
 * Code-behind for the print option ChildWindow. Its constructor loads the XAML through
 * InitializeComponent, and it registers a ConfirmationTemplate dependency property that holds a
 * DataTemplate and defaults to null.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Windows.Controls;

namespace SyvaVan.Client.Modules.CrossModule.Interactivity
{
    public partial class SelectPrintOptionChildWindow : ChildWindow
    {
        public static readonly DependencyProperty ConfirmationTemplateProperty =
            DependencyProperty.Register("ConfirmationTemplate", typeof (DataTemplate), typeof (SelectPrintOptionChildWindow),
                new PropertyMetadata(null));

        public SelectPrintOptionChildWindow()
        {
            InitializeComponent();
        }
    }
}
